/*
 * An enemy that chases the player and kills it on contact. Its two graphics components are a
 * separate spawn effect and the main animated sprite. Its physics speed limit creeps upward each
 * update until it reaches VELOCITYLIMIT. The constructor builds the components once, and
 * Initialize places and colours the enemy each time it is used again. On death it plays a sound
 * and adds a blood-pop effect in its colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Enemies{
    public class Swarmer : GameObject 
    {
        /// <summary>
        /// Cap for the growing speed limit in Update.
        /// </summary>
        private const int VELOCITYLIMIT = 500;
        public int REPOS = 10;
        private GraphicsComponent spawnGC_;

        public Swarmer() : base("SWARMER",EnemiesResource.getInstance,2)
        {
                SCORE = 1;
                hpMax_ = 1;
                Texture2D sprite = res_.LoadAsset(objectName_, "SWARMERR");
                Texture2D spriteb = res_.LoadAsset(objectName_, "SWARMERB");
                // Kept in a field because Update and Initialize drive it by reference; it is added
                // first, so the cached GraphicsComponent shortcut later points to the main sprite.
                spawnGC_ = new GraphicsComponent(objectName_+"_SPAWN", this, sprite, spriteb, new Vector2(30, 26));
                Animation spawn = new Animation(30, 26, 1, 0, 0, 1, 1);
                spawnGC_.AnimatingSprite.Animations.Add("Anim", spawn);
                spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
                spawnGC_.AnimatingSprite.StartAnimation();
                spawnGC_.Rotation_Offset = MathHelper.Pi;

                Components.Add(spawnGC_);

                GraphicsComponent g = new GraphicsComponent(objectName_, this, sprite, spriteb, new Vector2(30,26));
                Animation swarmer = new Animation(90, 26, 3, 0,0, 10, 1);
                g.AnimatingSprite.Animations.Add("Anim", swarmer);
                g.AnimatingSprite.CurrentAnimation = "Anim";
                g.AnimatingSprite.StartAnimation();
                g.Rotation_Offset = MathHelper.Pi;
                g.Size = 1f;
                // Added second, so this is the sprite reached through
                // Components.GraphicsComponent.
                Components.Add(g);




                PhysicsComponent p = new PhysicsComponent(30, false, this);
                p.MaxVelocity = 200;
                p.Collide = true;
                p.AI = true;
                p.weight4 = 8f;
                Components.Add(p);

                AIComponent<GameObject> a = new AIComponent<GameObject>(40, this);
                a.isChasingPlayer = true;
                components_.Add(a);
                // The death handler is attached once here, not in Initialize, so reusing the
                // object does not stack handlers.
                OnDeath += Spawn_OnDeath;
        }

        public void Initialize(ObjectColor color, Vector2 position)
        {
            color_ = color;
            position_ = position;
            Components.PhysicsComponent.Position = position;
            Components.PhysicsComponent.MaxVelocity = 200;
            // Resets the limit raised by Update, so a reused swarmer starts slow again.
            Components.PhysicsComponent.Velocity = 200;
            //set the new trandform/position
            Components.PhysicsComponent.Initialize();
            // Syncs the sprite now rather than waiting for the next Update, so it is not drawn at
            // its old place in between.
            Components.GraphicsComponent.SetTransform(position, Components.PhysicsComponent.Rotation);
            Components.GraphicsComponent.ObjectColor = color;
            //AI SETTING
            Components.AIComponent.Initialize(true, TargetSelection.Closest);

            ResetSpawnEffect(spawnGC_, color, position_, rotation_);
            
            // Restores full health, which is 1 for this enemy.
            hp_ = hpMax_;
            isAlive_ = true;
        }

        void Spawn_OnDeath(GameObject me, GameObject source)
        {
            SoundsResource.Play(SoundsList.SPAWN_DEATH, position_, 1.0f);
            //spawn a blood pop effect
            Effect_Objects.BloodPop rs = GameData.LEVEL.LevelData.BloodPops.AddObject();
            // When AddObject returns null, no blood pop is shown; only the sound plays.
            if (rs != null)
            {
                rs.Initialize(position_, ObjectColor);
                rs.Components.GraphicsComponent.Color = ObjectColor == ObjectColor.red ? Color.Red : Color.Blue;
            } 
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            SpawnEffect(spawnGC_, position_, rotation_);
            if (components_.PhysicsComponent.MaxVelocity < VELOCITYLIMIT)
            {
                // Rises by 0.1 per update. From 200 it takes 3000 updates to reach 500, after
                // which it stops growing.
                components_.PhysicsComponent.MaxVelocity += .1f;
            }
            KillPlayerOnContact(45);
            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
