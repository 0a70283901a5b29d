/*
 * A wandering UFO enemy with 5 HP. Every 3000 ms of accumulated time it switches at random between
 * red, blue and grey animations, and it leaves a smoke trail. Two graphics components share one
 * texture and identical animation sets: spawnGC_ drives the spawn effect and the second one is the
 * UFO's body. Initialize resets HP, physics and the spawn effect for reuse. On death it emits
 * particles tinted by color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class UFO : GameObject
    {
        private const int SMOKECD = 100;
        private const int COLOR_CHANGE_DELAY = 3000;
        private int smokeCtr_;
        private int curColorChangeDelay_;

        private GraphicsComponent spawnGC_;

        public UFO()
            : base("UFO", EnemiesResource.getInstance, 1)
        {
            // The score is set from the smoke cooldown constant, so it is 100.
            SCORE = SMOKECD;

            hpMax_ = 5;
            Texture2D t = res_.LoadAsset(objectName_);

            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, t, t, new Vector2(133, 64));

            // The strips differ only in their x offset into the texture: 532 for red, 0 for blue
            // and 266 for grey.
            Animation animSpawnRed = new Animation(266, 64, 2, 532, 0, 5, 1); 
            Animation animSpawnBlue = new Animation(266, 64, 2, 0, 0, 5, 1);
            Animation animSpawnGrey = new Animation(266, 64, 2, 266, 0, 5, 1);

            spawnGC_.AnimatingSprite.Animations.Add("red", animSpawnRed);
            spawnGC_.AnimatingSprite.Animations.Add("blue", animSpawnBlue);
            spawnGC_.AnimatingSprite.Animations.Add("grey", animSpawnGrey);
            spawnGC_.AnimatingSprite.CurrentAnimation = "red";
            spawnGC_.AnimatingSprite.StartAnimation();

            components_.Add(spawnGC_);

            GraphicsComponent gc = new GraphicsComponent(objectName_, this, t, t, new Vector2(133, 64));

            Animation animRed = new Animation(266, 64, 2, 532, 0, 5, 1);
            Animation animBlue = new Animation(266, 64, 2, 0, 0, 5, 1);
            Animation animGrey = new Animation(266, 64, 2, 266, 0, 5, 1);

            gc.AnimatingSprite.Animations.Add("red", animRed);
            gc.AnimatingSprite.Animations.Add("blue", animBlue);
            gc.AnimatingSprite.Animations.Add("grey", animGrey);
            gc.AnimatingSprite.CurrentAnimation = "red";
            gc.AnimatingSprite.StartAnimation();
            // The body sprite does not turn with the object's rotation.
            gc.isRotating = false;

            components_.Add(gc);

            PhysicsComponent physics = new PhysicsComponent(50.0f, false, this);
            physics.MaxVelocity = 300.0f;
            physics.AI = true;
            components_.Add(physics);

            // The AI component is put in wandering mode, so movement comes from the AI and physics
            // rather than from this class.
            AIComponent<GameObject> ai = new AIComponent<GameObject>(70, this);
            ai.isWondering = true;
            components_.Add(ai);

            OnDeath += new DeathHandler(UFO_OnDeath);
        }

        public void Initialize(Vector2 position, ObjectColor color)
        {
            color_ = color;
            position_ = position;
            components_.PhysicsComponent.Position = position;
            components_.PhysicsComponent.Initialize();
            components_.GraphicsComponent.SetTransform(position, 0);
            components_.GraphicsComponent.ObjectColor = color;
            hp_ = hpMax_;
            isAlive_ = true;

            // The spawn effect is reset with the new color and pose before base.Initialize runs.
            GameObject.ResetSpawnEffect(spawnGC_, color, position_, rotation_);
            
            base.Initialize();
        }

        void UFO_OnDeath(GameObject me, GameObject source)
        {
            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(position_, 0.7f);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position_, 0.7f);
            // Any color other than red, grey included, gets the blue tint.
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 0.75f, ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
        }

        public override void Delete()
        {
            base.Delete();
        }

        private void ChangeColor(GameTime time)
        {
            // Next(3) yields 0, 1 or 2, cast to ObjectColor. The switch handles red, none and
            // blue, mapping none to the "grey" strip.
            color_ = (ObjectColor)GlobalData.RND.Next(3);

            switch (color_)
            {
                case ObjectColor.red:
                    components_.GraphicsComponent.AnimatingSprite.CurrentAnimation = "red";
                    break;
                case ObjectColor.none:
                    components_.GraphicsComponent.AnimatingSprite.CurrentAnimation = "grey";
                    break;
                case ObjectColor.blue:
                    components_.GraphicsComponent.AnimatingSprite.CurrentAnimation = "blue";
                    break;
            }

            // Restarting makes the new color's strip play from its start.
            components_.GraphicsComponent.AnimatingSprite.StartAnimation();
        }

        public override void Update(GameTime time)
        {
            GameObject.SpawnEffect(spawnGC_, position_, rotation_);

            // The delay counter accumulates each frame's milliseconds. On the first frame past
            // 3000 it resets to 0 and the color changes.
            if (curColorChangeDelay_ < COLOR_CHANGE_DELAY)
                curColorChangeDelay_ += time.ElapsedGameTime.Milliseconds;
            else
            {
                curColorChangeDelay_ = 0;
                ChangeColor(time);
            }

            // Contact with the player is checked before base.Update. The isAlive_ test that
            // follows only stops the smoke for a UFO that has died.
            KillPlayerOnContact(40);
            base.Update(time);
            if (!isAlive_)
                return;

            Color tmpPC;
            // Smoke is emitted once the counter exceeds 100 ms, then the counter restarts. The
            // tint starts as white and is replaced for red or blue UFOs.
            if (smokeCtr_ > SMOKECD)
            {
                tmpPC = Color.White;
                if (this.ObjectColor == ObjectColor.red)
                    tmpPC = Color.Red;

                if (this.ObjectColor == ObjectColor.blue)
                    tmpPC = Color.Red;

                GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(position_, 0.7f, tmpPC);
                smokeCtr_ = 0;
            }
            else
                smokeCtr_ += time.ElapsedGameTime.Milliseconds;
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
