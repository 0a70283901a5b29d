/*
 * A one-hit mothership gun that fires only while its object phase is p2. In that phase it
 * alternates between a cooldown phase and a firing phase, both timed by tmrAction_. While firing,
 * it takes a projectile from the level's enemy projectile pool every SHOOTDELAY milliseconds. Each
 * shot's angle wobbles with a sine of the phase timer. Initialize must run after construction to
 * place, colour and revive the gun. On death it emits three particle bursts at its bounding-box
 * centre.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Bosses.Mothership
{
    public class MothershipGun1:GameObject
    {
        #region Fields
        /// <summary>
        /// Milliseconds spent in the current gunPhase_. It is reset to 0 on every phase switch.
        /// </summary>
        private int tmrAction_;
        /// <summary>
        /// Milliseconds since the last shot. It is not reset when the phase changes, so leftover
        /// time carries into the next firing phase.
        /// </summary>
        private int tmrFire_;

        /// <summary>
        /// Phase and shot timings, in milliseconds. They are public fields, so callers can retune
        /// them per instance.
        /// </summary>
        public int COOLDOWN = 1000;
        public int FIRETIME = 1000;
        public int SHOOTDELAY = 300;

        /// <summary>
        /// Muzzle offset from the gun's pivot, expressed in the gun's own rotated frame.
        /// </summary>
        private Vector2 shootOffset_;

        private GunPhase gunPhase_;

        #endregion

        #region Properties
        public int BULLETSPEED {get;set;}
        public int BULLETLIFE {get;set;}
        #endregion

        #region Constructor
        public MothershipGun1()
            : base("MOTHERSHIP", BossesResource.getInstance, 2)
        {
            hpMax_ = 1;
            BULLETSPEED = 800;
            BULLETLIFE = 2000;

            GraphicsComponent graphics = new GraphicsComponent(objectName_, this, res_.LoadAsset(objectName_, "MS_GUN1R"), res_.LoadAsset(objectName_, "MS_GUN1B"));
            this.Components.Add(graphics);

            // Copies the current texture's pixels over an area the size of the bounding box into
            // cdata_. The bounding box must fit inside the texture for GetData to accept the
            // rectangle.
            cdata_ = new Color[graphics.BoundingBox.Width * graphics.BoundingBox.Height];
            graphics.TextureCurrent.GetData<Color>(0, new Rectangle(0, 0, graphics.BoundingBox.Width, graphics.BoundingBox.Height), cdata_, 0, graphics.BoundingBox.Width * graphics.BoundingBox.Height);

            shootOffset_ = new Vector2(0.0f, -30.0f);

            OnDeath += new DeathHandler(MothershipGun1_OnDeath);
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Puts the gun in cooldown with full hp and marks it alive. tmrAction_ and tmrFire_ keep
        /// whatever values they had.
        /// </summary>
        public void Initialize(Vector2 position, Vector2 positionOffset, ObjectColor color)
        {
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

        #endregion

        private void MothershipGun1_OnDeath(GameObject me, GameObject source)
        {
            // The explosion point is the centre of the graphics bounding box, not position_.
            Vector2 pos;
            Rectangle bb = components_.GraphicsComponent.BoundingBox;
            pos = new Vector2(bb.Center.X, components_.GraphicsComponent.BoundingBox.Center.Y);

            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.SmallExplosion].AddParticles(pos, 0.5f);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Explosion].AddParticles(pos, 0.5f);
            // The cluster burst is red for a red gun and blue for any other colour.
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ClusterExplosion].AddParticles(pos, 0.5f,this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
        }

        public override void Delete()
        {
            base.Delete();
        }

        #region Methods
        private void Shoot()
        {
            float gunRotation = rotation_ + components_.GraphicsComponent.Rotation_Offset;

            ProjectileB bullet;

            // The pool can return null. In that case the shot is silently skipped.
            bullet = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();

            if (bullet != null)
            {
                // The spawn point is position_, plus the part offset rotated by the body rotation,
                // plus shootOffset_ rotated by the gun rotation. The angle gains
                // sin(tmrAction_/500)/2, a wobble of ±0.5 rad. For example, tmrAction_ = 785 gives
                // sin(1.57) ≈ 1, adding 0.5 rad.
                bullet.Initialize(position_ + Vector2.Transform(components_.GraphicsComponent.PositionOffset, Matrix.CreateRotationZ(rotation_))  + Vector2.Transform(shootOffset_, Matrix.CreateRotationZ(gunRotation)), gunRotation + (float)Math.Sin(tmrAction_ / 500.0) / 2f, BULLETSPEED);
                bullet.LIFE = BULLETLIFE;
            }
        }

        #endregion

        #region Update and Draw
        public override void Update(GameTime time)
        {
            base.Update(time);

            // In any other object phase both timers stay frozen.
            if (phase_ == GameObjectPhase.p2)
            {
                switch (gunPhase_)
                {
                    case GunPhase.onCoolDown:
                        // The frame that reaches COOLDOWN only adds time; the switch happens on
                        // the following frame. With 16 ms frames, the timer hits 1008 after 63
                        // frames and the gun switches on the 64th.
                        if (tmrAction_ < COOLDOWN)
                            tmrAction_ += time.ElapsedGameTime.Milliseconds;
                        else
                        {
                            gunPhase_ = GunPhase.firing;
                            tmrAction_ = 0;
                        }

                        break;
                    case GunPhase.firing:
                        if (tmrAction_ < FIRETIME)
                            tmrAction_ += time.ElapsedGameTime.Milliseconds;
                        else
                        {
                            gunPhase_ = GunPhase.onCoolDown;
                            tmrAction_ = 0;
                        }
                        // The shot check runs even on the frame that just switched back to
                        // cooldown, so a final shot can land then. With the defaults, a 1000 ms
                        // firing phase yields about three shots.
                        if (tmrFire_ < SHOOTDELAY)
                            tmrFire_ += time.ElapsedGameTime.Milliseconds;
                        else
                        {
                            tmrFire_ = 0;
                            Shoot();
                        }

                        break;
                }
            }

        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Changing this moves the muzzle for later shots.
        /// </summary>
        public Vector2 ShootOffset
        {
            get { return shootOffset_; }
            set { shootOffset_ = value; }
        }
        #endregion
    }
}
