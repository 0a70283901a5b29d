/*
 * Controls one turret module of the tank boss. It waits `COOLDOWN` ms, then fires for `FIRETIME`
 * ms, launching a pair of enemy projectiles every `SHOOTDELAY` ms, and repeats. The owning boss
 * sets its rotation and position every update and applies its stats through broadcast setters.
 * `Initialize` must run before use: it sets color, size and orbit offset and restores health.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Bullets;


namespace ThirtySevenDaysToDie.Objects.Bosses.TankBoss
{
    public class TankGun : GameObject
    {
        public int COOLDOWN = 5000;
        public int FIRETIME = 800;
        public int SHOOTDELAY = 300;
        public float BULLETSPEED = 800f;
        public int BULLETLIFE = 2000;

        /// <summary>
        /// `tmrAction_` times the current phase and `tmrFire_` the gap between shots; both are in
        /// milliseconds.
        /// </summary>
        private Int32 tmrAction_;
        private Int32 tmrFire_;
        private GunPhase gunPhase_;

        private float size_ = 1f;

        public TankGun()
       : base("TANKBOSS", BossesResource.getInstance, 2)
        {

            this.hpMax_ = 10;
            this.SCORE = 150;

            GraphicsComponent graphicsC = new GraphicsComponent(this.objectName_, this,
                this.res_.LoadAsset(this.objectName_, "TB_GUNR"),
                this.res_.LoadAsset(this.objectName_, "TB_GUNB"),
                new Vector2(74, 76));

            // Each animation is a single 74x76 frame. The healthy one is taken at x = 74 and the
            // damaged one at x = 0 of the same sheet. Speed 1 gives a one-second frame, which does
            // not matter with one frame.
            Animation healthyAnim = new Animation(74, 76, 1, 74, 0, 1, 1);
            Animation damageAnim = new Animation(74, 76, 1, 0, 0, 1, 1);

            graphicsC.AnimatingSprite.Animations.Add("healthy", healthyAnim);
            graphicsC.AnimatingSprite.Animations.Add("damaged", damageAnim);
            graphicsC.AnimatingSprite.CurrentAnimation = "healthy";
            graphicsC.AnimatingSprite.StartAnimation();

            // The array is sized to exactly one bounding box of colors, so `GetData` can copy the
            // texels of that area from the top-left of the current texture.
            cdata_ = new Color[graphicsC.BoundingBox.Width * graphicsC.BoundingBox.Height];
            graphicsC.TextureCurrent.GetData<Color>(0, new Rectangle(0, 0, graphicsC.BoundingBox.Width,
                graphicsC.BoundingBox.Height), cdata_,
                0,
                graphicsC.BoundingBox.Width * graphicsC.BoundingBox.Height);

            this.Components.Add(graphicsC);

            this.OnDeath += new DeathHandler(OnDeathHandler);
            this.OnDamage += new DamageHandler(OnDamageHandler);
        }



        private void OnDamageHandler(Vector2 position)
        {
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.SmallPixelExplosion].
                AddParticles(position, 2f, Color.White);

        }

        /// <summary>
        /// Puts the gun into the cooldown phase and restores full health. The offset is scaled by
        /// size, so a gun placed 80 units out sits 32 units out on a mini boss (size 0.4).
        /// </summary>
        public void Initialize(ObjectColor color, Vector2 position, Vector2 positionOffset, float rotation, float size)
        {
            this.gunPhase_ = GunPhase.onCoolDown;
            this.size_ = size;
            this.color_ = color;
            this.rotation_ = rotation;
            this.position_ = position;
            this.Components.GraphicsComponent.ObjectColor = color;
            // `rotation` is stored both as the object's rotation and as the graphic's rotation
            // offset. `Shoot` adds the two together to get the firing angle.
            this.Components.GraphicsComponent.Rotation_Offset = rotation;
            this.Components.GraphicsComponent.SetTransform(position, rotation);
            this.Components.GraphicsComponent.PositionOffset = positionOffset * size;
            this.Components.GraphicsComponent.Size = size;
            this.hp_ = this.hpMax_;
            this.isAlive_ = true;

            base.Initialize();
        }

        private void OnDeathHandler(GameObject me, GameObject source)
        {

            Vector2 pos = new Vector2(this.Components.GraphicsComponent.BoundingBox.X, this.Components.GraphicsComponent.BoundingBox.Y);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Explosion].AddParticles(pos, 0.5f*this.size_);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ExplosionSmoke].AddParticles(pos, 0.5f*this.size_);
            // Red guns burst in red and every other color in blue.
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PixelExplosion].AddParticles(this.position_, 1.5f*this.size_,
                (this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue));
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PixelDust].AddParticles(this.position_, 2f,
                (this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue));
            SoundsResource.Play(SoundsList.MECHANICAL_DEATH, this.position_, 1);
        }

        public override void Delete()
        {
            base.Delete();
        }

        /// <summary>
        /// Cooldown counts up to `COOLDOWN` and then switches to firing with both timers cleared.
        /// Firing counts up to `FIRETIME` and returns to cooldown. The shot timer is checked in the
        /// same update, so a pair can still fire on the update that ends firing.
        /// </summary>
        public override void Update(GameTime time)
        {
            base.Update(time);

            switch (this.gunPhase_)
            {
                default: break;
                case GunPhase.onCoolDown:
                    {
                        if (this.tmrAction_ < this.COOLDOWN)
                        {
                            this.tmrAction_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            this.gunPhase_ = GunPhase.firing;
                            this.tmrFire_ = 0;
                            this.tmrAction_ = 0;
                        }
                        break;
                    }

                case GunPhase.firing:
                    {
                        if (this.tmrAction_ < this.FIRETIME)
                        {
                            this.tmrAction_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            this.gunPhase_ = GunPhase.onCoolDown;
                            this.tmrAction_ = 0;
                        }
                        // A shot fires on the update after `tmrFire_` reaches `SHOOTDELAY`, and
                        // that update adds no time. With 300 ms between shots, a 6000 ms burst
                        // gives a little under 20 pairs and a 1000 ms burst about 3.
                        if (this.tmrFire_ < this.SHOOTDELAY)
                        {
                            this.tmrFire_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            this.tmrFire_ = 0;
                            this.Shoot();

                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Fires two projectiles from barrels at ±18 to the side and 115 ahead, scaled by size and
        /// turned to the combined angle. The extra 12 units on Y are added after rotation, so they
        /// always point down the screen. If the first projectile cannot be taken from the pool, the
        /// gun fires nothing and plays no sound. If only the second fails, the single shot still
        /// plays the sound.
        /// </summary>
        private void Shoot()
        {
            Matrix tr = Matrix.CreateRotationZ(this.rotation_+this.components_.GraphicsComponent.Rotation_Offset);

            ProjectileB p = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
            if (p != null)
            {
                Vector2 off = Vector2.Transform(new Vector2(18, -115)*size_, tr);
                off.Y += (12 * size_);
                p.LIFE = this.BULLETLIFE;
                p.Initialize(this.position_ + off, this.rotation_ + this.components_.GraphicsComponent.Rotation_Offset, BULLETSPEED);
            }
            else
                return;


            ProjectileB p2 = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
            if (p2 != null)
            {
                Vector2 off = Vector2.Transform(new Vector2(-18, -115) *size_, tr);
                off.Y += (12 * size_);
                p2.LIFE = this.BULLETLIFE;
                p2.Initialize(this.position_ + off, this.rotation_ + this.components_.GraphicsComponent.Rotation_Offset, BULLETSPEED);
            }

            SoundsResource.Play(SoundsList.ENEMYLASER, this.position_, 1);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
