/*
 * A mothership cannon that, once its owning object reports phase p2, alternates between a silent
 * cooldown and a firing burst, and launches enemy projectiles at a fixed interval during each
 * burst. The constructor loads red and blue textures into one graphics component and copies that
 * texture's pixels into cdata_. Initialize must run before Update because it sets the phase,
 * position, color and health. Update drives a two-state timer machine on tmrAction_ and tmrFire_
 * and calls Shoot, which takes a projectile from the level's enemy projectile pool. On death,
 * particles are emitted at the bounding box center, tinted by the gun's color.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Bullets;

namespace ThirtySevenDaysToDie.Objects.Bosses.Mothership
{
    /// <summary>
    /// Second cannon of the mothership
    /// </summary>
    public class MothershipGun2 : GameObject
    {
        public int BULLETSPEED {get;set;}
        public int BULLETLIFE {get;set;}
        /// <summary>
        /// Milliseconds. With the defaults, a 2000 ms pause alternates with a 3000 ms burst.
        /// </summary>
        public int COOLDOWN = 2 * 1000;                     //Change this for a slower/faster fire rate
        public int FIRETIME = 3 * 1000;                     //Duration of a firing burst
        /// <summary>
        /// Milliseconds between shots inside a burst. The frame that fires adds no time, so the
        /// real gap is a little longer: at 16 ms frames the counter reads 112 after seven frames
        /// and the eighth frame fires, about every 128 ms.
        /// </summary>
        public int SHOOTDELAY = 100;

        private int tmrAction_;
        private int tmrFire_;
        private GunPhase gunPhase_;
        private Vector2 shootOffset_;
        /// <summary>
        /// Constructor for the gun
        /// </summary>
        public MothershipGun2() : base("MOTHERSHIP", BossesResource.getInstance, 2)
        {
            this.hpMax_ = 1;
            BULLETSPEED = 800;
            BULLETLIFE = 2000;
            GraphicsComponent GC = new GraphicsComponent(objectName_, this, res_.LoadAsset(objectName_, "MS_GUN2R"), res_.LoadAsset(objectName_, "MS_GUN2B"));
            components_.Add(GC);

            // The array holds exactly width × height colors, so the GetData call below fills it
            // completely.
            cdata_ = new Color[GC.BoundingBox.Width * GC.BoundingBox.Height];
            // Reads mip level 0 from the top-left rectangle of bounding-box size in the currently
            // selected texture.
            GC.TextureCurrent.GetData<Color>(0, new Rectangle(0, 0, GC.BoundingBox.Width, GC.BoundingBox.Height), cdata_, 0, GC.BoundingBox.Width * GC.BoundingBox.Height);

            // Rotated by the firing angle in Shoot and added to the spawn point, so bullets leave
            // 25 units along the gun's local negative Y.
            shootOffset_ = new Vector2(0, -25);

            OnDeath += new DeathHandler(MothershipGun2_OnDeath);
        }

        /// <summary>
        /// Initialize the gun
        /// </summary>
        /// <param name="position">Gun position</param>
        /// <param name="positionOffset">the offset from center</param>
        /// <param name="color">The color of the gun (Red/Blue)</param>
        public void Initialize(Vector2 position, Vector2 positionOffset, ObjectColor color)
        {
            // Beginning in onCoolDown means a newly initialized gun pauses before its first burst
            // instead of firing at once.
            gunPhase_ = GunPhase.onCoolDown;
            position_ = position;
            color_ = color;
            this.Components.GraphicsComponent.PositionOffset = positionOffset;
            this.Components.GraphicsComponent.SetTransform(position, 0.0f);
            this.Components.GraphicsComponent.ObjectColor = color;
            hp_ = hpMax_;
            isAlive_ = true;
            base.Initialize();
        }

        private void MothershipGun2_OnDeath(GameObject me, GameObject source)
        {
            Rectangle temp = components_.GraphicsComponent.BoundingBox;
            Vector2 Pos = new Vector2(temp.Center.X, components_.GraphicsComponent.BoundingBox.Center.Y);
            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(Pos, .5f);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(Pos, .5f);
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(Pos, .5f, this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
        }

        /// <summary>
        /// Deletes the object
        /// </summary>
        public override void Delete()
        {
            base.Delete();
        }

        private void Shoot()
        {

            // The projectile heading and the muzzle offset both use this combined angle, which
            // includes the sprite's rotation offset.
            float rot = rotation_ + components_.GraphicsComponent.Rotation_Offset;
            // AddObject can return null, and then this shot is simply skipped.
            ProjectileB proj = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
            if (proj != null)
            {
                // Spawn point = gun position + mount offset rotated by the body rotation + muzzle
                // offset rotated by the firing angle.
                proj.Initialize(position_ + Vector2.Transform(components_.GraphicsComponent.PositionOffset, Matrix.CreateRotationZ(rotation_)) + Vector2.Transform(shootOffset_, Matrix.CreateRotationZ(rot)), rot, BULLETSPEED);
                proj.LIFE = BULLETLIFE;

            }
        }

        /// <summary>
        /// Updates the gun
        /// </summary>
        /// <param name="time">The game's current time</param>
        public override void Update(GameTime time)
        {
            base.Update(time);
            if (phase_ == GameObjectPhase.p2)
            {
                switch (gunPhase_)
                {
                    case GunPhase.onCoolDown:
                        // The frame on which the cooldown completes only switches to firing and
                        // resets the timer, so no shot is fired on that frame.
                        if (tmrAction_ < COOLDOWN)
                        {
                            tmrAction_ += time.ElapsedGameTime.Milliseconds;
                            return;
                        }
                        gunPhase_ = GunPhase.firing;
                        tmrAction_ = 0;
                        break;
                    case GunPhase.firing:
                        // The burst timer and the shot timer advance independently. When the burst
                        // ends, the phase flips back to cooldown, but the shot check below still
                        // runs in the same frame.
                        if (tmrAction_ < FIRETIME)
                        {
                            tmrAction_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            gunPhase_ = GunPhase.onCoolDown;
                            tmrAction_ = 0;
                        }
                        if (tmrFire_ < SHOOTDELAY)
                        {
                            tmrFire_ += time.ElapsedGameTime.Milliseconds;
                            return;
                        }
                        else
                        {

                            tmrFire_ = 0;
                            Shoot();
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Draws the gun
        /// </summary>
        /// <param name="batch">SpriteBatch</param>
        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
