/*
 * A colorless enemy that chases the closest player and switches between a cooldown phase and a
 * firing phase, shooting a three-bullet spread at its AI target. Update runs a two-state machine
 * on gunPhase_: tmrAction_ measures time spent in the current phase, and tmrFire_ spaces the shots
 * and only advances while firing. Shoot turns the vector between the elite and its target into an
 * aim angle and takes bullets from the level's enemy projectile pool. On death the elite plays its
 * own sound and yellow effects instead of using colored ones.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    /// <summary>
    /// Handles the Elite enemy
    /// </summary>
    public class Elite : GameObject
    {
        /// <summary>
        /// GameObject variables
        /// </summary>
        public int COOLDOWN = 1000;
        /// <summary>
        /// All times are in milliseconds of game time. With the defaults, a phase and the shot
        /// spacing both last 1000 ms, so about one shot fires per firing phase.
        /// </summary>
        public int FIRETIME = 1000;
        public int SHOOTDELAY = 1000;
        public int BULLETSPEED = 400;
        public int BULLETLIFE = 4000;
        /// <summary>
        /// Milliseconds spent in the current gun phase, reset to 0 on each phase change.
        /// </summary>
        private int tmrAction_;
        /// <summary>
        /// Milliseconds since the last shot. It only counts during the firing phase and is not
        /// reset when the phase changes.
        /// </summary>
        private int tmrFire_;
        private GunPhase gunPhase_;

        //spawn effect
        private GraphicsComponent spawnGC_;

        /// <summary>
        /// Constructor
        /// </summary>
        public Elite() : base("ELITE", EnemiesResource.getInstance, 1)
        {
            // Points awarded and the hit points restored by Initialize.
            SCORE = 200;
            hpMax_ = 10;

            // The same texture fills both color slots, because this enemy has no color variant.
            Texture2D texture = res_.LoadAsset(objectName_);

            //spawn effect
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, texture, texture, new Vector2(141, 115));
            Animation animation = new Animation(141, 115, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", animation);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            spawnGC_.Rotation_Offset = MathHelper.Pi;
            this.Components.Add(spawnGC_);

            GraphicsComponent gc = new GraphicsComponent(objectName_, this, texture, texture, new Vector2(141, 115));
            // The 423 width is three times the 141-pixel frame width, which matches the frame
            // count of 3.
            Animation animation1 = new Animation(423, 115, 3, 0, 0, 10, 1);
            gc.AnimatingSprite.Animations.Add("Anim", animation1);
            gc.AnimatingSprite.CurrentAnimation = "Anim";
            gc.AnimatingSprite.StartAnimation();
            gc.Rotation_Offset = MathHelper.Pi;
            this.Components.Add(gc);

            PhysicsComponent pc = new PhysicsComponent(30, false, this);
            pc.AI = true;
            pc.Collide = true;
            this.Components.Add(pc);

            AIComponent<GameObject> ac = new AIComponent<GameObject>(50, this);
            ac.isChasingPlayer = true; //plainly chasing on minimum distance
            components_.Add(ac);

            // Death effects and the spawn effect use no color for this enemy.
            this.ObjectColor = ObjectColor.none;
            this.OnDeath += Elite_OnDeath;
        }

        /// <summary>
        /// Initializes the object
        /// </summary>
        /// <param name="position">The spawn position</param>
        /// <param name="rotation">The rotation</param>
        public void Initialize(Vector2 position, float rotation)
        {
            // The sprite transform starts at rotation 0 whatever rotation is passed, while physics
            // takes the given rotation.
            position_ = position;
            this.Components.PhysicsComponent.Position = position;
            this.Components.PhysicsComponent.Rotation = rotation;
            // Speed is reset to 200 on every reuse.
            this.Components.PhysicsComponent.MaxVelocity = 200;
            this.Components.PhysicsComponent.Velocity = 200;
            this.Components.PhysicsComponent.Initialize();
            this.Components.GraphicsComponent.SetTransform(position, 0);
            this.Components.AIComponent.Initialize(true, TargetSelection.Closest);

            //spawn effect
            GameObject.ResetSpawnEffect(spawnGC_, ObjectColor.none, position_, rotation_);

            // Hit points and the alive flag are restored before the base initialization.
            hp_ = hpMax_;
            isAlive_ = true;
            base.Initialize();
        }

        /// <summary>
        /// Enemy delete event, plays sound and explosion effects
        /// </summary>
        /// <param name="me"></param>
        /// <param name="source"></param>
        void Elite_OnDeath(GameObject me, GameObject source)
        {
            // The blood effect is initialized with ObjectColor.none, then recolored yellow to
            // match the particles.
            SoundsResource.Play(SoundsList.ELITES_DEATH, position_);
            BloodPop bp = GameData.LEVEL.LevelData.BloodPops.AddObject();
            if ( bp != null)
            {
                bp.Initialize(position_, ObjectColor);
                bp.Components.GraphicsComponent.Color = Color.Yellow;
            }
            GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(position_, 1, Color.Yellow);
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 0.75f, Color.Yellow);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3f, Color.Yellow);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3f, Color.White);
        }

        /// <summary>
        /// Deletes this object from the game
        /// </summary>
        public override void Delete()
        {
            base.Delete();
        }

        /// <summary>
        /// Shoots a burst of bullets
        /// </summary>
        private void Shoot()
        {
            // Without a target nothing fires, and tmrFire_ was already reset by the caller.
            if (components_.AIComponent.Target == null)
                return;

            // Unit vector pointing from the target toward the elite.
            Vector2 projvector = Vector2.Normalize(this.position_ - components_.AIComponent.Target.Position);
            Vector2 refvector;
            float shift;
            // The reference axis and the quarter-turn shift depend on the vector's Y sign, so that
            // acos, which only gives 0 to Pi, can cover a full turn. For example, a target
            // straight to the right gives projvector (-1,0), the UnitX branch and acos(-1)=Pi, so
            // the angle is Pi/2. A target straight below, in +Y, gives (0,-1), the -UnitX branch
            // and acos(0)=Pi/2, so the angle is Pi.
            if (projvector.Y >= 0)
            {
                shift = -MathHelper.PiOver2;
                refvector = Vector2.UnitX;
            }
            else
            {
                refvector = -Vector2.UnitX;
                shift = MathHelper.PiOver2;
            }
            float angle = (float)(Math.Acos(Vector2.Dot(projvector, refvector)) + shift);
            // The muzzle point is 50 units from the centre toward the target, plus 5 down. With
            // angle Pi/2 the rotation is 0, so the offset is (50,0) for a target to the right.
            Vector2 bulletorigin = this.Position + new Vector2(0, 5) + Vector2.Transform(Vector2.UnitX * 50, Matrix.CreateRotationZ(
                angle - MathHelper.PiOver2));

            // Three bullets fire from the same origin: one straight at the target and two a
            // quarter-pi, or 45 degrees, to either side. Each is skipped on its own when the pool
            // returns null, and LIFE is assigned after Initialize.
            ProjectileB bullet = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
            if (bullet != null)
            {
                bullet.Initialize(bulletorigin, angle, BULLETSPEED);
                bullet.LIFE = BULLETLIFE;
            }
            ProjectileB bullet1 = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
            if (bullet1 != null)
            {
                bullet1.Initialize(bulletorigin, angle - MathHelper.PiOver4, BULLETSPEED);
                bullet1.LIFE = BULLETLIFE;
            }
            ProjectileB bullet2 = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
            if (bullet2 != null)
            {
                bullet2.Initialize(bulletorigin, angle + MathHelper.PiOver4, BULLETSPEED);
                bullet2.LIFE = BULLETLIFE;
            }
        }

        /// <summary>
        /// Updates this object
        /// </summary>
        /// <param name="time">Game time</param>
        public override void Update(GameTime time)
        {
            //spawn effect
            GameObject.SpawnEffect(spawnGC_, position_, rotation_);

            // Contact damage and the base update run before the gun logic, in every phase.
            KillPlayerOnContact(50);
            base.Update(time);

            switch (gunPhase_)
            {
                // Cooldown only counts time. Once tmrAction_ reaches COOLDOWN, the next update
                // switches to firing.
                case GunPhase.onCoolDown:
                    {
                        if (tmrAction_ < COOLDOWN)
                            tmrAction_ += time.ElapsedGameTime.Milliseconds;
                        else
                        {
                            gunPhase_ = GunPhase.firing;
                            tmrAction_ = 0;
                        }
                    } break;
                // The phase timer and the shot timer both advance in the same update. With 16 ms
                // frames both reach 1008 after 63 frames, so on the 64th the phase ends and a shot
                // fires in that same update. ElapsedGameTime.Milliseconds is the milliseconds part
                // of the elapsed time, so frames of a second or more lose their whole seconds.
                case GunPhase.firing:
                    {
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
                            tmrFire_ += time.ElapsedGameTime.Milliseconds;
                        else
                        {
                            tmrFire_ = 0;
                            Shoot();
                        }
                    } break;
            }
        }

        /// <summary>
        /// All drawing is left to the base class.
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
