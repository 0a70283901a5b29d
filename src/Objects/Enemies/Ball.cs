using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;


/*
 * Namespace:       global::ThirtySevenDaysToDie.Objects.Enemies
 * File:            Ball.cs
 * Classes:         Ball - GameObject
 * Description:     Handles the Ball enemy.
 */
namespace ThirtySevenDaysToDie.Objects.Enemies
{
    /*
     * Class:           Ball : GameObject
     * Parent Class:    GameObject
     * Description:     Handles all Ball enemy.
     */
    public class Ball : GameObject
    {
        /// <summary>
        /// Separate component for the spawn effect, kept alongside the ball's own graphic.
        /// </summary>
        private GraphicsComponent spawnGC_;
        
        /*
         * Method:          Ball() (The class constructor)
         * Description:     Sets the graphics, animations and physics for this class.
         * Parameters:      None
         */
        public Ball() : base("BALL", EnemiesResource.getInstance, 2)
        {
            hpMax_ = 1;
            SCORE = 10;
            Texture2D redBallTex = res_.LoadAsset(objectName_, "BALLR");
            Texture2D blueBallTex = res_.LoadAsset(objectName_, "BALLB");

            // Spawn graphic.
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, redBallTex, blueBallTex, new Vector2(64f, 87f));
            
            // A single-frame animation for the spawn graphic, against the three frames of the ball
            // sprite below.
            Animation tmpA = new Animation(64, 87, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", tmpA);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            
            // Turns the spawn graphic by half a circle relative to the ball; Initialize and Update
            // also add Pi when positioning it.
            spawnGC_.Rotation_Offset = MathHelper.Pi;
            Components.Add(spawnGC_);

            // Ball graphic.
            GraphicsComponent gC = new GraphicsComponent(objectName_, this, redBallTex, blueBallTex, new Vector2(64f, 87f));

            Animation tmpA2 = new Animation(192, 87, 3, 0, 0, 10, 1);
            gC.AnimatingSprite.Animations.Add("Anim", tmpA2);
            gC.AnimatingSprite.CurrentAnimation = "Anim";
            gC.AnimatingSprite.StartAnimation();
            gC.Size = 1f;
            Components.Add(gC);
            
            // Acceleration is on with a cap of 400, so the slow 10-unit start speed rises until it
            // reaches that limit.
            PhysicsComponent pC = new PhysicsComponent(30f, false, this);
            pC.MaxVelocity = 400f;
            pC.Acceleration_Factor = 50f;
            // Rotation is set by pC_OnCollision and not by physics, so the sprite keeps the angle
            // it had at the last bounce.
            pC.FollowRotation = false;
            Components.Add(pC);

            OnDeath += Ball_OnDeath;
            pC.OnCollision += pC_OnCollision;
        }

        /*
         * Method:          pC_OnCollision
         * Description:     This is where we calculate the the rotation based off the direction of movement.
         * Parameters:      None
         */
        private void pC_OnCollision()
        {
            // A zero velocity gives NaN after normalising, so the rotation set below is only valid
            // while the ball is moving.
            Vector2 normVel = Vector2.Normalize(components_.PhysicsComponent.LinearVelocity);
            Vector2 unitV;
            float correction;
            // Acos only returns 0 to Pi, so the half-plane picks the reference axis and the offset
            // to cover a full circle.
            if (normVel.Y >= 0.0f)
            {
                correction = -MathHelper.PiOver2;
                unitV = Vector2.UnitX;
            }
            else
            {
                unitV = -Vector2.UnitX;
                correction = MathHelper.PiOver2;
            }

            // Example: moving straight down (0,1) gives acos(0) - Pi/2 = -Pi/2; moving straight up
            // (0,-1) gives acos(0) + Pi/2 = Pi.
            Rotation = (float)Math.Acos(Vector2.Dot(normVel, unitV)) + correction;
        }

        /*
         * Method:          Initialize()
         * Description:     This is the method that handles the intialization of all the values set for this class.  All parameters are required and must be passed upon calling.
         * Parameters:      Vector2       position        - The position in which to spawn this class in.
         *                  ObjectColor    color           - The color this class is ment for.
         */
        public void Initialize(Vector2 position, ObjectColor color)
        {
            color_ = color;

            Position = position;
            // A random launch direction anywhere in the full circle.
            float angle = (float)GlobalData.RND.NextDouble() * MathHelper.Pi * 2.0f;
            Vector2 dir = GlobalFunctions.RotationToVector(angle);
            dir *= 10.0f;

            Components.PhysicsComponent.IsAccelerating = true;
            Components.PhysicsComponent.LinearVelocity = dir;
            Components.PhysicsComponent.Initialize();

            Components.GraphicsComponent.ObjectColor = color;
            // Sets the rotation from the starting velocity.
            pC_OnCollision();
            GameObject.ResetSpawnEffect(spawnGC_, color, position_, rotation_ + MathHelper.Pi);
            // HP is reset here so that a reused instance starts again at full health.
            hp_ = hpMax_;
            isAlive_ = true;
        }

        /*
         * Method:          Ball_OnDeath()
         * Description:     Adds a set of particles based off the ball's color.
         * Parameters:      GameObject        me          - A reference to the object itself for comparison.
         *                  GameObject        source      - A reference to what killed this object for death comparison.
         */
        private void Ball_OnDeath(GameObject me, GameObject source)
        {
            // Particle system 4 is used for the burst; any colour other than Red is drawn blue.
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 0.75f, (ObjectColor == ObjectColor.red) ? Color.Red : Color.Blue);
        }

        /*
         * Method:          Delete()
         * Description:     Deletes the object through the base class.
         * Parameters:      None
         */
        public override void Delete()
        {
            base.Delete();
        }

        /*
         * Method:          Update()
         * Description:     Updates the spawn effect, kills the player on contact and updates the base object.
         * Parameters:      GameTime time        - Used to keep track of how much game time has moved on without slow motion.
         */
        public override void Update(GameTime time)
        {
            GameObject.SpawnEffect(spawnGC_, position_, rotation_ + MathHelper.Pi);
            // The contact distance passed here is 40.
            KillPlayerOnContact(40);
            base.Update(time);
        }

        /*
         * Method:          Draw()
         * Description:     Draws the object through the base class.
         * Parameters:      SpriteBatch batch        - Used to batch the sprite off to the GPU.
         */
        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
