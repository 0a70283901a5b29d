/*
 * Defines an enemy that follows an AI path, then stops, turns and charges, and bursts into
 * swarmers when the charge hits a busy cell. The phase field drives it: Initialize sets p1, the AI
 * path-complete event sets p2 and turns off the physics step so the enemy stops steering, Update
 * waits CONVERSIONDELAY milliseconds in p2 and then sets p3 with a fixed linear velocity toward
 * the target, and the physics collision event in p3 kills the enemy and spawns swarmers.
 * Initialize resets position, speed, linear velocity, health, timer and animation before each use.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class Zoomer : GameObject
    {
        #region Fields

        // Timer to delay conversion 
        private const int CONVERSIONDELAY = 1000;
        // Timer to store counter
        private int ctr_;
        // Graphics component
        private GraphicsComponent spawnGC_;

        public int NUMBEROFBLOBS = 10;
        /// <summary>
        /// Number of swarmers requested when the charge ends in a collision; fewer appear if the
        /// spawn pool runs out.
        /// </summary>
        public int REPOS = 20;
        #endregion



        public Zoomer()
            : base("ZOOMER", EnemiesResource.getInstance, 2)
        {            
            // Score is higher than a normal swarmer
            SCORE = 30;

            // Set max hp
            hpMax_ = 1;

            // Store reference for texture 
            Texture2D charge = res_.LoadAsset(objectName_, "ZOOMERR");
            Texture2D back = res_.LoadAsset(objectName_, "ZOOMERB");

            // Set up spawn effect
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, charge, back, new Vector2(76, 100));
            // spawnGC_ draws the spawn effect on its own, apart from the main graphics component.
            Animation spawnA = new Animation(76, 100, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", spawnA);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();

            // Set up rotation
            spawnGC_.Rotation_Offset = (float)(Math.PI);

            // Add to components
            this.Components.Add(spawnGC_);

            // Create graphics component
            GraphicsComponent graphicsComponent = new GraphicsComponent(objectName_, this, charge, back, new Vector2(76, 100));
            // Initialize shows anim1 and aC_OnPathComplete switches to anim2.
            Animation spawnAnim = new Animation(152, 100, 2, 0, 0, 15, 1);
            Animation chargeAnim = new Animation(228, 100, 3, 152, 0, 15, 1);
            Animation backAnim = new Animation(76, 100, 1, 304, 0, 1, 1);
            graphicsComponent.AnimatingSprite.Animations.Add("anim1", spawnAnim);
            graphicsComponent.AnimatingSprite.Animations.Add("anim2", chargeAnim);
            graphicsComponent.AnimatingSprite.Animations.Add("anim3", backAnim);

            // Set rotation offset
            graphicsComponent.Rotation_Offset = (float)(Math.PI);

            // Start animation
            graphicsComponent.AnimatingSprite.StartAnimation();

            // Set up object state
            graphicsComponent.ObjectColor = ObjectColor.none;
            graphicsComponent.Size = 1;

            // Add to components
            Components.Add(graphicsComponent);

            // Create physics componennt
            PhysicsComponent pC = new PhysicsComponent(50, false, this);
            // Initialize sets these speeds again; the 50 above becomes a 50 by 50 box, and speed
            // changes in units of 350/100 = 3.5.
            pC.MaxVelocity = 350f;
            pC.Acceleration_Factor = 100.0f;
            // AI makes the PhysicsComponent steer toward the target with neighbour pushes;
            // Collidable enables the busy-cell checks that raise OnCollision during the charge.
            pC.AI = true;
            pC.Collidable = true;
            // This handler is what ends the charge.
            pC.OnCollision += new PhysicsComponent.MovementCompleteHandler(pC_OnCollision);

            // Add physics component
            this.Components.Add(pC);


            // Create AI and agent components
            AIComponent<GameObject> aC = new AIComponent<GameObject>(60, this);
            aC.isChasingPlayer = false;
            // Path completion is what moves the enemy from p1 to p2.
            aC.OnPathComplete += new AIComponent<GameObject>.PathTraceHandler(aC_OnPathComplete);
            this.Components.Add(aC);




            // Death event
            OnDeath += new DeathHandler(Zoomer_OnDeath);
            OnDamage += new DamageHandler(Zoomer_OnDamage);

        }
        private void pC_OnCollision()
        {
            // Collisions before p3 are ignored; in p3 they come from the charge velocity meeting a
            // busy cell, so the enemy dies and releases swarmers of its own color at positions
            // computed from its position and 30.
            if (phase_ == GameObjectPhase.p3)
            {
                 SoundsResource.Play(SoundsList.CARRIERZOOMER_CHANGE, this.position_, 1f);
                Kill();
                 
                 for (int i = 0; i < REPOS; i++)
                 {
                     Swarmer swarmer = GameData.LEVEL.LevelData.Spawns.AddObject();
                     // The spawn pool returns null when it has no free object, so stop asking.
                     if (swarmer == null)
                     {
                         break;
                     }

                     swarmer.Initialize(this.color_, GlobalFunctions.CalculateSpawnPosition(this.position_, 30));
                 }
            }
        }
        private void Zoomer_OnDamage(Vector2 position)
        {
            // Green blood at the hit point, particles at the enemy's centre.
            BloodPop temp = GameData.LEVEL.LevelData.BloodPops.AddObject();
            if (temp != null)
            {
                temp.Initialize(position, this.ObjectColor);
                temp.Components.GraphicsComponent.Color = Color.Green;
            }
            // Add blood particles
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 0.75f, Color.Green);
        }

        public void Initialize(Vector2 position, ObjectColor color)
        {
            // Set state
            phase_ = GameObjectPhase.p1;
            color_ = color;

            // Position the object
            this.position_ = position;
            // Setting the physics position also recentres its bounding box.
            this.Components.PhysicsComponent.Position = position;
            // Restores the steered movement that aC_OnPathComplete turned off.
            this.Components.PhysicsComponent.FollowRotation = true;
            // Clears a charge velocity left from an earlier p2 to p3 change.
            components_.PhysicsComponent.LinearVelocity = Vector2.Zero;

            // Initialize velocity
            this.Components.PhysicsComponent.MaxVelocity = 350.0f;
            // MaxVelocity is set before Velocity because the Velocity setter clamps to the current
            // maximum.
            this.Components.PhysicsComponent.Velocity = 350.0f;
            this.Components.PhysicsComponent.Initialize();

            // Initialize animation
            this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "anim1";
            this.Components.GraphicsComponent.SetTransform(position, 0.0f);
            this.Components.GraphicsComponent.ObjectColor = color;
            this.Components.GraphicsComponent.Size = 1;
            this.Components.GraphicsComponent.Color = Color.White;

            // Initialize AI
            this.Components.AIComponent.Initialize(true, TargetSelection.Closest);

            // Set health
            hp_ = hpMax_;

            // Set up conversion delay            
            ctr_ = 0;

            // Set state to alive
            isAlive_ = true;

            // Set up parameters to calculate result spawn effect
            ResetSpawnEffect(spawnGC_, color, position_, rotation_);
        }

        #region Event Handlers
        private void Zoomer_OnDeath(GameObject me, GameObject source)
        {
            // Add blood pop
            BloodPop temp = GameData.LEVEL.LevelData.BloodPops.AddObject();
            if (temp != null)
            {
                temp.Initialize(me.Position, this.ObjectColor);
                temp.Components.GraphicsComponent.Color = Color.Green;
            }

            // Add explosion effect with corresponding color
            GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(position_, 1.0f, Color.Green);
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 0.75f, Color.Green);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3.0f, Color.Green);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3.0f, Color.White);


            // Sound effect
            SoundsResource.Play(SoundsList.SQUISHY_DEATH, position_, 1f);
        }
        #endregion

        public override void Delete()
        {
            base.Delete();
        }

        void aC_OnPathComplete()
        {            
            // Disabling FollowRotation stops the PhysicsComponent from moving or rotating the
            // enemy along its path while it turns toward the target.
            phase_ = GameObjectPhase.p2;
            this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "anim2";
           components_.PhysicsComponent.FollowRotation = false;


        }

        public override void Update(GameTime time)
        {
            // These run every update in every phase; the p2 logic runs after base.Update.
            SpawnEffect(spawnGC_, position_, rotation_);
            KillPlayerOnContact(40);
            base.Update(time);
            if (phase_ == GameObjectPhase.p2)
            {
                if (this.components_.AIComponent.Target != null)
                {
                    // Plays only while ctr_ is still 0, the first p2 update.
                    if (ctr_ == 0)
                        SoundsResource.Play(SoundsList.ZOOMERS_CHARGE, this.position_, 1f);
                    Vector2 dummyNormal;  // Solo para usar el preset de Rotation
                    float dummyAngle;
                    // newForward points from the target to the enemy, and dummyAngle is added here
                    // rather than subtracted: (0,1) gives acos(0)-π/2 = 0 and (1,0) gives
                    // acos(1)-π/2 = -π/2.
                    Vector2 newForward = (Vector2.Normalize(this.Position - this.components_.AIComponent.Target.Position));

                    //if the y component of the newForward vector
                    //is non-negative then use the default unit x vector, otherwise use negative x.
                    if (newForward.Y >= 0)
                    {
                        dummyAngle = -(float)Math.PI / 2f;
                        dummyNormal = Vector2.UnitX;
                    }
                    else
                    {
                        dummyNormal = -Vector2.UnitX;
                        dummyAngle = (float)Math.PI / 2f;
                    }
                    // Set up new rotation
                    this.Rotation = (float)Math.Acos(Vector2.Dot(newForward, dummyNormal)) + dummyAngle;
                }
                else
                {
                    // With no target there is nothing to charge at, so the enemy dies and p3 keeps
                    // it out of this block.
                    Kill();
                    phase_ = GameObjectPhase.p3;
                    return;
                }

                // Wind-up: add each frame's elapsed milliseconds until the total reaches 1000,
                // about 63 updates at 16 ms each.
                if (ctr_ < CONVERSIONDELAY)
                {
                    ctr_ += time.ElapsedGameTime.Milliseconds;
                    return;
                }

                // p3 is set before the velocity so later updates skip this block and the charge is
                // launched once.
                phase_ = GameObjectPhase.p3;

                Vector2 newD = Vector2.Normalize(this.components_.AIComponent.Target.Position - this.position_);
                // A fixed 8 units per update toward the target, not scaled by time; the
                // PhysicsComponent applies it and, on a busy cell, reverses it and raises
                // OnCollision.
                components_.PhysicsComponent.LinearVelocity =  newD * 8;
            }
        }

        public override void Draw(SpriteBatch batch)
        {
           

            base.Draw(batch);
        }
    }
}
