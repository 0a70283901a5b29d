/*
 * A two-color enemy that chases the closest player, speeds up slowly while alive, and on death
 * bursts into effects and releases a group of Swarmer enemies. The constructor builds the parts
 * once: a single-frame spawn-effect sprite, a three-frame main sprite, a colliding AI-driven
 * physics body and a chasing AI. Initialize must run before each use, because it resets color,
 * transform, speed, target choice and hit points. Update plays the spawn effect, raises the speed
 * cap toward VELOCITYLIMIT and checks player contact before the base update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    /// <summary>
    /// Handles the Carrier enemy
    /// </summary>
    public class Carrier : GameObject
    {
        /// <summary>
        /// GameObject variables
        /// </summary>
        public int REPOS = 10;
        /// <summary>
        /// Upper bound for the speed growth in Update. Starting from the 100 set in Initialize,
        /// adding 0.1 per update takes 4000 updates to reach 500.
        /// </summary>
        private const int VELOCITYLIMIT = 500;

        //spawn effect
        private GraphicsComponent spawnGC_;

        /// <summary>
        /// Constructor
        /// </summary>
        public Carrier() : base("CARRIER", EnemiesResource.getInstance, 2)
        {
            // Points awarded and the hit points restored by Initialize.
            SCORE = 200;
            hpMax_ = 20;

            //spawn effect
            Texture2D red = res_.LoadAsset(objectName_, "CARRIERR");
            // Both sprites get the red and blue textures, and Initialize picks the color through
            // GraphicsComponent.ObjectColor.
            Texture2D blue = res_.LoadAsset(objectName_, "CARRIERB");
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, red, blue, new Vector2(59, 100));
            // The spawn-effect sprite shows one static frame of the same 59x100 size as the main
            // sprite.
            Animation animation = new Animation(59, 100, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", animation);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            // Draws the sprite a half turn away from the physics rotation.
            spawnGC_.Rotation_Offset = MathHelper.Pi;
            this.Components.Add(spawnGC_);

            GraphicsComponent gc = new GraphicsComponent(objectName_, this, red, blue, new Vector2(59, 100));
            // The 177 width is three times the 59-pixel frame width, which matches the frame count
            // of 3.
            Animation animation2 = new Animation(177, 100, 3, 0, 0, 10, 1);
            gc.AnimatingSprite.Animations.Add("Anim", animation2);
            gc.AnimatingSprite.CurrentAnimation = "Anim";
            gc.AnimatingSprite.StartAnimation();
            gc.Rotation_Offset = MathHelper.Pi;
            gc.Size = 1f;
            this.Components.Add(gc);

            // This speed cap is replaced by Initialize anyway, so it only holds until the first
            // Initialize call.
            PhysicsComponent pc = new PhysicsComponent(60, false, this);
            pc.MaxVelocity = 100;
            pc.Collide = true;
            pc.AI = true;
            pc.weight4 = 8;
            this.Components.Add(pc);

            AIComponent<GameObject> ac = new AIComponent<GameObject>(70, this);
            ac.isChasingPlayer = true; //plainly chasing on minimum distance
            components_.Add(ac);

            // Subscribed once here rather than in Initialize, so reinitializing the same instance
            // does not stack duplicate death handlers.
            this.OnDeath += Carrier_OnDeath;
        }

        /// <summary>
        /// Initializes the object
        /// </summary>
        /// <param name="color">The object's associated color</param>
        /// <param name="position">The spawn position</param>
        /// <param name="rotation">The rotation</param>
        public void Initialize(ObjectColor color, Vector2 position, float rotation)
        {
            color_ = color;
            position_ = position;
            rotation_ = rotation;
            // Position and rotation are pushed into both physics and graphics, so the body and the
            // sprite start in the same place.
            this.Components.PhysicsComponent.Position = position;
            this.Components.PhysicsComponent.Rotation = rotation;
            // Resetting both values to 100 undoes the speed growth gathered by Update in an
            // earlier life of this instance.
            this.Components.PhysicsComponent.Velocity = 100;
            this.Components.PhysicsComponent.MaxVelocity = 100;
            this.Components.PhysicsComponent.Initialize();
            this.Components.GraphicsComponent.SetTransform(position, rotation);
            this.Components.GraphicsComponent.ObjectColor = color;
            // Targets whichever player is closest.
            this.Components.AIComponent.Initialize(true, TargetSelection.Closest);

            //spawn effect
            GameObject.ResetSpawnEffect(spawnGC_, color, position_, rotation_);

            // Hit points and the alive flag are restored before the base initialization runs.
            hp_ = hpMax_;
            isAlive_ = true;
            base.Initialize();
        }

        /// <summary>
        /// Carrier delete event, plays sound and explosion effects in the correct color. Spawns many zoomer fighters.
        /// </summary>
        /// <param name="me"></param>
        /// <param name="source"></param>
        void Carrier_OnDeath(GameObject me, GameObject source)
        {
            // Effect colors follow the carrier: red gives Color.Red, and any other color,
            // including none, gives Color.Blue.
            SoundsResource.Play(SoundsList.CARRIERZOOMER_CHANGE, position_);
            BloodPop bp = GameData.LEVEL.LevelData.BloodPops.AddObject();
            // AddObject can return null, so the blood effect is skipped when none can be added.
            if (bp != null)
            {
                bp.Initialize(position_, ObjectColor);
                bp.Components.GraphicsComponent.Color = this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue;
            }
            GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(position_, 1, 
                this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 0.75f,
                this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3f, 
                this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
            // A white layer is added on top of the colored burst from the same particle system.
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3f, Color.White);

            // Spawns up to REPOS Swarmers in the carrier's color near its position, with 50 passed
            // as the spread. The loop stops at the first null from the pool, so with 6 free slots
            // only 6 of the 10 appear.
            for (int i = 0; i < REPOS; i++)
            {
                Swarmer nFig = GameData.LEVEL.LevelData.Spawns.AddObject();
                if ( nFig == null)
                    break;
                nFig.Initialize(color_, GlobalFunctions.CalculateSpawnPosition(position_, 50));
            }
        }

        /// <summary>
        /// Deletes this object from the game
        /// </summary>
        public override void Delete()
        {
            // Adds nothing beyond the base deletion.
            base.Delete();
        }

        /// <summary>
        /// Updates this object
        /// </summary>
        /// <param name="time">Game time</param>
        public override void Update(GameTime time)
        {
            //spawn effect
            GameObject.SpawnEffect(spawnGC_, position_, rotation_);

            // MaxVelocity is a float here, so repeated +0.1 steps may finish just above 500 before
            // the check stops them. For example, after 1000 updates from 100 the cap is about 200.
            if (components_.PhysicsComponent.MaxVelocity < VELOCITYLIMIT)
            {
                components_.PhysicsComponent.MaxVelocity += 0.1f;   //constantly increase its speed
            }
            // The contact check runs before base.Update, using this object's position from the
            // previous update.
            KillPlayerOnContact(45);
            base.Update(time);
        }

        /// <summary>
        /// All drawing, including both sprites, is left to the base class.
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
