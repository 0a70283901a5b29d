/*
 * A red or blue enemy moved by its physics and AI components. It turns to face its target when
 * idle and fires alternating one-second bursts of projectiles. The constructor puts a spawn-effect
 * graphic, the animated body, physics and AI into components_, while the muzzle-flash graphic
 * stays outside and is drawn by hand. Initialize resets position, colour, health and gun timers.
 * Each Update ticks the spawn effect, flash and gun, runs the components, then sets rotation and
 * emits exhaust particles; death plays a sound and spawns particles and an explosion ring.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class TankChick : GameObject
    {
        /// <summary>
        /// FLASHTIME (50) is also used as the score, the maximum health, the muzzle offset
        /// distance, the physics component's first argument and the contact-kill argument, so
        /// changing it changes all of these.
        /// </summary>
        private const int FLASHTIME = 50;
        private int flashCtr_;
        private int tmrAction_;
        private int tmrFire_;

        private GraphicsComponent flash_;
        private GraphicsComponent spawnGC_;

        public int COOLDOWN = 1000;
        public int FIRETIME = 1000;
        public int SHOOTDELAY = 300;

        public int BULLETSPEED = 800;
        public int BULLETLIFE = 2000;

        /// <summary>
        /// Starts in the firing phase, so a new tank shoots without a cooldown first; Initialize
        /// sets this again.
        /// </summary>
        GunPhase gunPhase_ = GunPhase.firing;

        public TankChick()
            : base("TANK", EnemiesResource.getInstance, 2)
        {
            SCORE = FLASHTIME;
            hpMax_ = FLASHTIME;

            Texture2D spriteR = res_.LoadAsset(objectName_, "TANKR");
            Texture2D spriteB = res_.LoadAsset(objectName_, "TANKB");

            //spawn effect
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, spriteR, spriteB, new Vector2(178, 178));
            // The spawn graphic uses a single 178×178 frame. The normal strip below is 712 pixels
            // wide, four times that frame size.
            Graphics.Animation anim1 = new Graphics.Animation(178, 178, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", anim1);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            // All three graphics draw with a half-turn offset on top of the object's rotation.
            spawnGC_.Rotation_Offset = MathHelper.Pi;
            components_.Add(spawnGC_);

            //normal animation
            GraphicsComponent gC = new GraphicsComponent(objectName_, this, spriteR, spriteB, new Vector2(178, 178));
            Graphics.Animation anim0 = new Graphics.Animation(712, 178, 4, 0, 0, 10, 1);
            gC.AnimatingSprite.Animations.Add("Anim", anim0);
            gC.AnimatingSprite.CurrentAnimation = "Anim";
            gC.Rotation_Offset = MathHelper.Pi;
            gC.AnimatingSprite.StartAnimation();

            components_.Add(gC);

            Texture2D temp = EnemiesResource.getInstance.LoadAsset("TANK", "TANKF");
            // The flash uses the same texture for both colours and is never added to components_,
            // so only Draw positions and renders it.
            flash_ = new GraphicsComponent("TANKF", this, temp, temp);
            flash_.Rotation_Offset = MathHelper.Pi;
            flash_.PositionOffset = new Vector2(0, FLASHTIME);

            PhysicsComponent pC = new PhysicsComponent(FLASHTIME, false, this);
            pC.MaxVelocity = 150.0f;
            pC.Velocity = 0.0f;
            pC.AI = true;
            pC.Collidable = false;
            pC.weight4 = 0.3f;
            components_.Add(pC);

            // isChasingPlayer is switched off, and Initialize then sets the AI to pick targets
            // with TargetSelection.Random.
            AIComponent<GameObject> aiC = new AIComponent<GameObject>(60, this);
            aiC.isChasingPlayer = false;
            components_.Add(aiC);

            OnDeath += TankChick_OnDeath;
        }

        public void Initialize(ObjectColor color, Vector2 position, float rotation)
        {
            color_ = color;
            position_ = position;
            rotation_ = rotation;

            // Velocity starts at the 150 maximum, whereas the constructor left it at 0.
            components_.PhysicsComponent.Position = position;
            components_.PhysicsComponent.Rotation = rotation;
            components_.PhysicsComponent.Velocity = 150.0f;
            components_.PhysicsComponent.MaxVelocity = 150.0f;
            components_.GraphicsComponent.SetTransform(position, rotation);
            components_.GraphicsComponent.ObjectColor = color;
            components_.AIComponent.Initialize(true, TargetSelection.Random);
            hp_ = hpMax_;
            flashCtr_ = 0;
            gunPhase_ = GunPhase.firing;
            tmrAction_ = 0;
            tmrFire_ = 0;

            isAlive_ = true;

            // Resets the spawn effect at the new position and colour; Update ticks it each frame
            // through SpawnEffect.
            ResetSpawnEffect(spawnGC_, color, position_, rotation_);

            base.Initialize();
        }

        //called when removed or destroyed
        public override void Delete()
        {
            base.Delete();
        }


        //DEATH
        private void TankChick_OnDeath(GameObject me, GameObject source)
        {
            SoundsResource.Play(SoundsList.TANKCHICK_DEATH, position_, 1.0f);

            //particle system
            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(position_, 1.0f);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position_, 1.0f);
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 1.0f, Color.Red);
            GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position_, 4.0f, (this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue));
            GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position_, 4.0f, Color.White);

            //add explosion
            Effect_Objects.ExplosionRing e = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
            if (e != null)
            {
                e.Initialize(1.0f, 0.05f, position_, Color.White);
            }
        }

        private void Shoot()
        {
            // With no target nothing fires and the flash is not started, but the gun timers keep
            // running.
            if (components_.AIComponent.Target == null)
            {
                return;
            }

            // Shows the flash for 50 ms; Update subtracts elapsed time until the counter reaches
            // zero or below.
            flashCtr_ = FLASHTIME;

            //calculate shooting direction
            Vector2 toTarget = Vector2.Normalize(position_ - components_.AIComponent.Target.Position);
            // direction is the angle that rotates (0,1) onto toTarget, which points from the
            // target to the tank. Acos only returns 0..π, so the sign of Y picks the half-plane.
            // For example, toTarget (1,0) gives acos(1) − π/2 = −π/2, and (0,−1) gives acos(0) +
            // π/2 = π.
            Vector2 perp;
            float angleOffset;
            if (toTarget.Y >= 0)
            {
                angleOffset = -MathHelper.PiOver2;
                perp = Vector2.UnitX;
            }
            else
            {
                perp = -Vector2.UnitX;
                angleOffset = MathHelper.PiOver2;
            }

            float direction = (float)Math.Acos(Vector2.Dot(toTarget, perp)) + angleOffset;
            // The bullet starts 50 pixels from Position along that same direction, that is, along
            // toTarget.
            Vector2 fireFrom = Position + Vector2.Transform(new Vector2(0, FLASHTIME), Matrix.CreateRotationZ(direction));

            Objects.Bullets.ProjectileB bullet = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
            if (bullet != null)
            {
                bullet.Initialize(fireFrom, direction, BULLETSPEED);
                bullet.LIFE = BULLETLIFE;
            }
        }

        //DRAW
        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);

            //draw flash
            if (flashCtr_ > 0)
            {
                // The flash is placed again at the current position each drawn frame, offset by
                // its PositionOffset of (0,50) rotated by the tank's rotation.
                flash_.SetTransform(position_, rotation_);
                flash_.Draw(batch);
            }
        }

        public override void Update(GameTime time)
        {
            SpawnEffect(spawnGC_, position_, rotation_);
            //flash
            if (flashCtr_ > 0)
            {
                flashCtr_ -= time.ElapsedGameTime.Milliseconds;
            }

            KillPlayerOnContact(FLASHTIME);

            //update gun
            switch (gunPhase_)
            {
                // COOLDOWN and FIRETIME are both 1000 ms. During firing, a shot comes each time
                // tmrFire_ passes SHOOTDELAY; at 16 ms frames that is the 20th frame (tmrFire_
                // 304), so there are roughly three shots per burst.
                case GunPhase.onCoolDown:
                    if (tmrAction_ < COOLDOWN)
                    {
                        tmrAction_ += time.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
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

            base.Update(time);

            //rotate towards ai target
            if (!components_.AIComponent.DestinationExists && !components_.AIComponent.isWondering && components_.AIComponent.Target != null)
            {
                // Facing changes only when the AI has no destination, isWondering is false and a
                // target exists. It uses the same angle as Shoot, so the rotation turns +Y onto
                // toTarget.
                Vector2 toTarget = Vector2.Normalize(Position - components_.AIComponent.Target.Position);
                Vector2 perp;
                float angleOffset;
                if (toTarget.Y >= 0)
                {
                    angleOffset = -MathHelper.PiOver2;
                    perp = Vector2.UnitX;
                }
                else
                {
                    perp = -Vector2.UnitX;
                    angleOffset = MathHelper.PiOver2;
                }

                Rotation = (float)Math.Acos(Vector2.Dot(toTarget, perp)) + angleOffset;
            }

            //particles
            if (components_.PhysicsComponent.isMoving)
            {
                // The exhaust points sit 40 pixels to each side and 40 along +Y in the tank's
                // frame, rotated by rotation_. Each point gets three translucent tints of the
                // tank's colour.
                Vector2 left = position_ + Vector2.Transform(new Vector2(40.0f, 40.0f), Matrix.CreateRotationZ(rotation_));
                Vector2 right = position_ + Vector2.Transform(new Vector2(-40.0f, 40.0f), Matrix.CreateRotationZ(rotation_));
                if (color_ == ObjectColor.red)
                {
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(left, 5.0f, new Color(255, 165, 0, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(left, 5.0f, new Color(255, 0, 0, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(left, 5.0f, new Color(255, 192, 203, 100));

                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(right, 5.0f, new Color(255, 165, 0, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(right, 5.0f, new Color(255, 0, 0, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(right, 5.0f, new Color(255, 192, 203, 100));
                }
                else//blue
                {
                    // Any colour other than red takes the blue tints.
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(left, 5.0f, new Color(173, 216, 230, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(left, 5.0f, new Color(0, 0, 255, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(left, 5.0f, new Color(0, 255, 255, 100));

                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(right, 5.0f, new Color(173, 216, 230, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(right, 5.0f, new Color(0, 0, 255, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[6].AddParticles(right, 5.0f, new Color(0, 255, 255, 100));
                }
            }
        }
    }
}
