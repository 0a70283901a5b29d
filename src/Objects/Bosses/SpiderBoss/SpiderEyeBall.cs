/*
 * A shootable enemy with 40 HP that fires bursts of projectiles, loaded from the "SPIDERBOSS"
 * resources. The constructor builds two alternative GraphicsComponents and hooks the damage and
 * death handlers. Initialize picks one of them by type, resets health and copies that sprite's
 * pixels into cdata_. Update runs a cooldown/firing timer cycle only while the inherited phase_ is
 * p2, and Shoot takes bullets from the level's shared EnemyProjectiles collection, sweeping their
 * angle with the firing timer. Damage and death spawn particles and effects tinted by the red or
 * blue ObjectColor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss
{
    public class SpiderEyeBall : GameObject
    {
        private int tmrAction_;
        private int tmrFire_;

        private GunPhase gunPhase_;

        private float shootDirection_;

        private GraphicsComponent gCSmall_;
        private GraphicsComponent gCBig_;

        /// <summary>
        /// Timings are in milliseconds and are compared against running sums of
        /// ElapsedGameTime.Milliseconds. They are public fields, so a single instance can be
        /// retuned.
        /// </summary>
        public int COOLDOWN = 3000;
        public int FIRETIME = 3000;
        public int SHOOTDELAY = 300;

        public int BULLETSPEED = 800;
        public int BULLETLIFE = 2000;

        public SpiderEyeBall()
            : base("SPIDERBOSS", BossesResource.getInstance, 4)
        {
            hpMax_ = 40;

            // Both use the two-texture constructor, so each bounding box takes the size of its red
            // texture. Neither is added to Components until Initialize chooses one.
            gCBig_ = new GraphicsComponent(objectName_ + "1", this, res_.LoadAsset(objectName_, "SB_EYE2"), res_.LoadAsset(objectName_, "SB_EYE3"));
            gCSmall_ = new GraphicsComponent(objectName_ + "2", this, res_.LoadAsset(objectName_, "SB_EYE4"), res_.LoadAsset(objectName_, "SB_EYE1"));

            OnDeath += SpiderEyeBall_OnDeath;
            OnDamage += SpiderEyeBall_OnDamage;
        }

        /// <summary>
        /// AddObject on the shared BloodPops collection can return null; in that case only the
        /// particles are shown.
        /// </summary>
        private void SpiderEyeBall_OnDamage(Vector2 position)
        {
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position, 3.0f, (ObjectColor == ObjectColor.red ? Color.Red : Color.Blue));
            Effect_Objects.BloodPop b = GameData.LEVEL.LevelData.BloodPops.AddObject();
            if (b != null)
            {
                b.Initialize(position, this.ObjectColor);
                b.Components.GraphicsComponent.Color = (ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
            }
        }

        public void Initialize(ObjectColor color, Vector2 position, float rotation, int type, float shootDirection)
        {
            hp_ = hpMax_;
            shootDirection_ = shootDirection;
            color_ = color;
            position_ = position;
            // A type of 0 selects the big sprite, and any other value selects the small one.
            if (type == 0)
            {
                this.Components.Add(gCBig_);
            }
            else
            {
                this.Components.Add(gCSmall_);
            }

            // Copies width × height pixels of the current texture, sized by the bounding box, into
            // cdata_. This happens before ObjectColor is applied below, so the pixels come from
            // whichever texture was current then, which is the red one on a fresh component.
            cdata_ = new Color[this.Components.GraphicsComponent.BoundingBox.Width *
                this.Components.GraphicsComponent.BoundingBox.Height];
            this.Components.GraphicsComponent.TextureCurrent.GetData(0, new Rectangle(0, 0,
                this.Components.GraphicsComponent.BoundingBox.Width, this.Components.GraphicsComponent.BoundingBox.Height),
                cdata_, 0, this.Components.GraphicsComponent.BoundingBox.Width * this.Components.GraphicsComponent.BoundingBox.Height);


            this.Components.GraphicsComponent.ObjectColor = color;
            this.Components.GraphicsComponent.SetTransform(position, rotation);
            isAlive_ = true;
            base.Initialize();
        }

        private void SpiderEyeBall_OnDeath(GameObject me, GameObject source)
        {
            Vector2 position = new Vector2(components_.GraphicsComponent.BoundingBox.X, components_.GraphicsComponent.BoundingBox.Y);
            
            //particle systems
            GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(position, 1.0f);

            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position, 0.75f, this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
            GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position, 4.0f, (this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue));
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position, 1.0f, (this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue));

            SoundsResource.Play(SoundsList.SQUISHY_DEATH, position, 1.0f);
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Gun cycle: cooldown counts up to COOLDOWN, then firing counts up to FIRETIME while
            // tmrFire_ triggers Shoot each time it passes SHOOTDELAY. At 16 ms frames, tmrFire_
            // reaches 304 after 19 frames and shoots on the 20th, giving about nine shots in a
            // 3000 ms burst. tmrFire_ is not reset between bursts.
            if (phase_ == GameObjectPhase.p2)
            {
                //update gun
                switch (gunPhase_)
                {
                    case GunPhase.onCoolDown:
                        if (tmrAction_ < COOLDOWN)
                        {
                            tmrAction_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            // The phase switches on the frame after the limit is reached, and that
                            // frame adds no time.
                            gunPhase_ = GunPhase.firing;
                            tmrAction_ = 0;
                        }
                        break;
                    case GunPhase.firing:
                        //charging
                        if (tmrAction_ < FIRETIME)
                        {
                            tmrAction_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            gunPhase_ = GunPhase.onCoolDown;
                            tmrAction_ = 0;
                        }
                        //fire
                        if (tmrFire_ < SHOOTDELAY)
                        {
                            tmrFire_ += time.ElapsedGameTime.Milliseconds;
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

        private void Shoot()
        {
            Objects.Bullets.ProjectileB bullet = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
            if (bullet != null)
            {
                SoundsResource.Play(SoundsList.ENEMYLASER, position_, 1.0f);
                // The angle is shootDirection_ plus sin(tmrAction_/1000)/2. At tmrAction_ 0 the
                // offset is 0, near 1571 it peaks at 0.5 radians, and at 3000 it falls to about
                // 0.07, so a burst arcs out and mostly back. A shot fired on the frame the phase
                // ends sees tmrAction_ already reset to 0.
                bullet.Initialize(position_ + components_.GraphicsComponent.PositionOffset,
                    shootDirection_ + (float)Math.Sin((double)tmrAction_ / (double)1000) / 2, BULLETSPEED);
                bullet.LIFE = BULLETLIFE;
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
