/*
 * A red enemy that steers toward a randomly chosen target until Charge is called. It then locks
 * onto that target, rushes at it in a straight line, and destroys itself on its first collision
 * while charging. The constructor routes physics collisions to OnCollision and attaches the
 * level's shared dying and death handlers instead of its own effects. Initialize reverses every
 * setting Charge changes, so a reused instance starts again as an ordinary chaser. While charging,
 * Update leaves a trail of pale red smoke at a short interval.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    /// <summary>
    /// Handles the Pincer enemy
    /// </summary>
    public class PincherHead : GameObject
    {
        /// <summary>
        /// GameObject variables
        /// </summary>
        public int CHARGESPEED = 20;
        /// <summary>
        /// Smoke interval in milliseconds. Because the test is strictly greater than 5, with 16 ms
        /// frames the counter goes 0, then 16, then resets and emits, so smoke appears every other
        /// frame.
        /// </summary>
        private const int SMOKECD = 5;
        private int smokeCtr_;
        /// <summary>
        /// True from the moment Charge is called. It also makes OnCollision lethal.
        /// </summary>
        private bool charging_;

        //spawn effect
        private GraphicsComponent spawnGC_;

        /// <summary>
        /// Constructor
        /// </summary>
        public PincherHead() : base("PINCHER", EnemiesResource.getInstance, 1)
        {
            // Points awarded and the hit points restored by Initialize.
            hpMax_ = 3;
            SCORE = 5;
            this.ObjectColor = ObjectColor.red;

            //spawn effect
            Texture2D texture = res_.LoadAsset(objectName_, "PINCHER_HEAD");
            // Unlike the other enemies, no frame size or animation is given: one static texture
            // serves both color slots.
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, texture, texture);
            spawnGC_.Rotation_Offset = MathHelper.Pi;
            this.Components.Add(spawnGC_);

            GraphicsComponent gc = new GraphicsComponent(objectName_, this, texture, texture);
            gc.ObjectColor = this.color_;
            gc.Rotation_Offset = MathHelper.Pi;
            this.Components.Add(gc);

            PhysicsComponent pc = new PhysicsComponent(40, false, this);
            pc.MaxVelocity = 200;
            pc.Velocity = 200;
            pc.Collide = true;
            pc.AI = true;
            // Every collision reports here, but OnCollision only reacts while charging.
            pc.OnCollision += OnCollision;
            this.Components.Add(pc);

            AIComponent<GameObject> ac = new AIComponent<GameObject>(50, this);
            ac.isChasingPlayer = true; //plainly chasing on minimum distance
            this.Components.Add(ac);

            // Dying and death are handled by the level's shared enemy handlers, not by this class.
            this.OnDying += GameData.LEVEL.Enemy_OnDying;
            this.OnDeath += GameData.LEVEL.Enemy_OnDeath;
        }

        /// <summary>
        /// Initializes the object
        /// </summary>
        /// <param name="position">The spawn position</param>
        /// <param name="rotation">The rotation</param>
        public void Initialize(Vector2 position, float rotation)
        {
            position_ = position;

            // The AI is first initialized with Closest, then initialized again at the end of this
            // method with Random.
            this.Components.PhysicsComponent.Initialize();
            this.Components.AIComponent.Initialize(true, TargetSelection.Closest);

            // These lines restore what Charge changes: zero linear velocity, the AI unpaused,
            // rotation following movement, AI steering on, speed back to 200 and a rotating
            // sprite. A head that died mid-charge therefore resumes normal chasing.
            components_.PhysicsComponent.LinearVelocity = Vector2.Zero;
            this.Components.PhysicsComponent.Position = position;
            this.Components.GraphicsComponent.SetTransform(position, rotation);
            components_.AIComponent.isPaused = false;
            components_.PhysicsComponent.FollowRotation = true;
            components_.PhysicsComponent.AI = true;
            components_.PhysicsComponent.Collide = true;
            components_.PhysicsComponent.MaxVelocity = 200;
            components_.PhysicsComponent.Velocity = 200;
            components_.GraphicsComponent.isRotating = true;
            this.Components.AIComponent.Initialize(true, TargetSelection.Random);

            //others
            charging_ = false;
            hp_ = hpMax_;
            isAlive_ = true;
            isDying = false;

            GameObject.ResetSpawnEffect(spawnGC_, ObjectColor.none, position_, rotation_);

            base.Initialize();
        }

        /// <summary>
        /// Deletes this object from the game
        /// </summary>
        public override void Delete()
        {
            base.Delete();
        }

        /// <summary>
        /// Triggered on collision, only acts in Charging phase
        /// </summary>
        private void OnCollision()
        {
            if (charging_)
            {
                // Destroys itself on impact, then adds the red explosion and particles at the
                // impact point.
                Kill();

                //effects
                ExplosionA ex1 = GameData.LEVEL.LevelData.ExplosionsA.AddObject();
                // The explosion is skipped when the pool returns null.
                if (ex1 != null)
                    ex1.Initialize(position_, ObjectColor.red, 1f);
                GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(position_, 0.5f);
                GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position_, 0.5f);
                GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 1f, Color.Red);
                GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position_, 4f);
            }
        }

        /// <summary>
        /// Sets the charging mode
        /// </summary>
        public void Charge()
        {
            // charging_ is set first, so that with no target the call to OnCollision kills the
            // head on the spot.
            charging_ = true;
            if (components_.AIComponent.Target == null)
            {
                OnCollision();
                return;
            }
            // Pausing the AI and disabling AI steering and rotation-following leaves physics to
            // carry the head straight along the direction set here.
            components_.AIComponent.isPaused = true;
            components_.PhysicsComponent.AI = false;
            components_.PhysicsComponent.FollowRotation = false;
            components_.PhysicsComponent.Rotation = GlobalFunctions.FindAngleBetweenVectors(components_.AIComponent.Target.Position, position_);
            components_.PhysicsComponent.MaxVelocity = CHARGESPEED;
            components_.PhysicsComponent.Velocity = CHARGESPEED;
            // Unit direction toward the target, scaled by CHARGESPEED. A head at (0,0) with the
            // target at (30,40) gets direction (0.6,0.8) and LinearVelocity (12,16).
            components_.PhysicsComponent.LinearVelocity = Vector2.Normalize(components_.AIComponent.Target.Position - position_) * CHARGESPEED;
            components_.PhysicsComponent.IsAccelerating = true;
            //rotation
            Vector2 targetvector = Vector2.Normalize(position_ - components_.AIComponent.Target.Position);
            Vector2 refvector;
            float shift;
            // Same angle construction as the elite's aim: the reference axis and shift depend on
            // the Y sign, so acos covers a full turn. A target straight to the right gives Pi/2.
            if (targetvector.Y >= 0)
            {
                shift = -MathHelper.PiOver2;
                refvector = Vector2.UnitX;
            }
            else
            {
                refvector = -Vector2.UnitX;
                shift = MathHelper.PiOver2;
            }
            float rotation = (float)(Math.Acos(Vector2.Dot(targetvector, refvector)) + shift);
            // The transform is set to rotation 0 and rotation updates are switched off, so the
            // charge heading is carried only by Rotation_Offset, with a half turn added as in the
            // constructor.
            components_.GraphicsComponent.SetTransform(position_, 0);
            components_.GraphicsComponent.isRotating = false;
            components_.GraphicsComponent.Rotation_Offset = rotation + MathHelper.Pi;
        }

        /// <summary>
        /// Updates this object
        /// </summary>
        /// <param name="time">Game time</param>
        public override void Update(GameTime time)
        {
            //spawn effect
            GameObject.SpawnEffect(spawnGC_, position_, rotation_);

            // Contact damage and the base update run before the smoke trail.
            KillPlayerOnContact(20);
            base.Update(time);

            if (charging_)
            {
                if (smokeCtr_ > SMOKECD)
                {
                    smokeCtr_ = 0;
                    // Smoke is only emitted during a charge. The counter keeps its value between
                    // charges because it is only reset after an emission.
                    GameData.LEVEL.LevelData.ParticleSystems[5].AddParticles(position_, 0.3f, new Color(255, 200, 200));
                }
                else
                {
                    smokeCtr_ += time.ElapsedGameTime.Milliseconds;
                }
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
