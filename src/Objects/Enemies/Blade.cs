/*
 * Defines a blue enemy that chases players and, once damaged down to 6 hit points, switches to a
 * faster red form. The constructor builds every component once: a spawn-effect graphic and the
 * main animated graphic from one texture, a physics component and a chasing AI. It also hooks up
 * the death and damage handlers. Initialize must run before each spawn and undoes every change the
 * damage handler makes, so an instance can be reused. Update advances the spawn effect and a
 * millisecond clock that Draw turns into a steady spin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Player_Object;
using Microsoft.Xna.Framework.Input;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class Blade : GameObject
    {
        
        #region local variables
        /// <summary>
        /// Milliseconds summed by Update; Draw divides it by 200 to spin the sprite, and Initialize
        /// does not reset it.
        /// </summary>
        int dt_;
        /// <summary>
        /// Kept in a field so Initialize and Update can pass it to ResetSpawnEffect and
        /// SpawnEffect.
        /// </summary>
        GraphicsComponent spawnGC_;
        
        #endregion
        
        public Blade() :
            base("BLADE", EnemiesResource.getInstance, 1)
        {
            SCORE = 100;
            hpMax_ = 10;

            ObjectColor = ObjectColor.blue;

            //let's load the texture once 
            Texture2D tex = res_.LoadAsset(objectName_);
            // The spawn effect and the main graphic share this one texture, and both use a 128 by
            // 128 size.
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, tex, tex, new Vector2(128, 128));            
            Animation SpawnEffect = new Animation(128, 128, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", SpawnEffect);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            this.Components.Add(spawnGC_); 


            //assign graphics component
            GraphicsComponent gc = new GraphicsComponent(objectName_, this, tex, tex, new Vector2(128, 128));
            //create animations from known information regarding sprite locations in the sprite sheet
            //              - equal width between frames

            Animation bigAnimation = new Animation(512, 128, 4, 0, 0, 10, 1);
            // Dividing each width by its frame count, 512 / 4 and 256 / 2, gives 128, the frame
            // size passed to the component.
            Animation changeAnimation = new Animation(256, 128, 2, 0, 128, 10, 1);
            Animation smallAnimation = new Animation(256, 128, 2, 256, 128, 10, 1);
            //add our Animations to our GraphicsComponent
            gc.AnimatingSprite.Animations.Add("big", bigAnimation);
            gc.AnimatingSprite.Animations.Add("change", changeAnimation);
            gc.AnimatingSprite.Animations.Add("small", smallAnimation);
            //set the current animation
            gc.AnimatingSprite.CurrentAnimation = "big";
            //and start the animation
            gc.AnimatingSprite.StartAnimation();
            //finally, add our component to the list of components 
            this.Components.Add(gc);

            //create physics component for this enemy, speed is 150 pixels/second
            PhysicsComponent pC = new PhysicsComponent(30, false, this);
            pC.MaxVelocity = 150;
            pC.Velocity = 150;
            pC.AI = true;
            //assign our physics and game component to our component list
            this.Components.Add(pC);

            //initialize the AI to do some gameplay chasing
            AIComponent<GameObject> ai = new AIComponent<GameObject>(120, this);
            // Chasing is set once here; Initialize re-seeds the AI on each spawn with random
            // target selection.
            ai.isChasingPlayer = true;
            this.Components.Add(ai);

            // Both handlers are subscribed only in the constructor, so reusing the instance
            // through Initialize adds no duplicate subscriptions.
            OnDeath += Blade_OnDeath;

            OnDamage += Blade_OnDamage;
        }
        
        /// <summary>
        /// Call before every spawn. Besides placing the enemy, it reverts the red form set in
        /// Blade_OnDamage: color, animation, MaxVelocity 350 and Acceleration_Factor 50 go back to
        /// blue, big, 150 and 150.
        /// </summary>
        public void Initialize(Vector2 position)
        {
            this.position_ = position;
            this.Components.PhysicsComponent.Position = position;
            this.Components.GraphicsComponent.SetTransform(position, 0);

            this.Components.AIComponent.Initialize(true, TargetSelection.Random);
            hp_ = hpMax_;
            isAlive_ = true;
            this.ObjectColor = ObjectColor.blue;
            this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "big";
            this.Components.GraphicsComponent.AnimatingSprite.FrameCounter = 0;
            this.Components.GraphicsComponent.AnimatingSprite.StartAnimation();
            this.Components.PhysicsComponent.MaxVelocity = 150;
            this.Components.PhysicsComponent.Acceleration_Factor = 150;
            // Restarts the spawn effect at the new position with no color.
            ResetSpawnEffect(spawnGC_, ObjectColor.none, this.position_, this.rotation_);
            base.Initialize();
        }

        

        /// <summary>
        /// Fires when the enemy called this is destroyed.
        /// </summary>
        /// <param name="me">The instance of this GameObject</param>
        /// <param name="source">The other GameObject that is the source of the destruction</param>
        void Blade_OnDeath(GameObject me, GameObject source)
        {
            // Death burst of white particles in four systems plus red ones, each placed at the
            // enemy's position.
            SoundsResource.Play(SoundsList.BLADES_DEATH, position_, 1);

            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(position_, 0.7f, Color.White);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position_, 0.7f);
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 0.75f, Color.White);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3, Color.White);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3, Color.Red);
        }

        public override void Delete()
        {
            base.Delete();
        }

        /// <summary>
        /// Fires when the enemy called this is damaged.
        /// </summary>
        /// <param name="position">The position of the damage event.</param>
        void Blade_OnDamage(Vector2 position)
        {
            // The switch happens once per life: after the change to small this check fails, so
            // later hits skip the block until Initialize restores big. With hpMax_ 10, it fires on
            // the first damage event that finds hp_ at 6 or below.
            if(hp_ <= 6 && components_.GraphicsComponent.AnimatingSprite.CurrentAnimation == "big")
            {
                SoundsResource.Play(SoundsList.MECHANICAL_DEATH, position_, 1);

                GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(position_, 0.7f, Color.Blue);
                GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position_, 0.7f);
                GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3, Color.Blue);

                this.ObjectColor = ObjectColor.red;
                components_.GraphicsComponent.AnimatingSprite.CurrentAnimation = "small";
                components_.GraphicsComponent.AnimatingSprite.FrameCounter = 0;
                components_.GraphicsComponent.AnimatingSprite.StartAnimation();
                // The red form has a higher top speed (350 vs 150) but a lower Acceleration_Factor
                // (50 vs 150).
                components_.PhysicsComponent.MaxVelocity = 350;
                components_.PhysicsComponent.Acceleration_Factor = 50;
                
            }
            // White hit particles appear on every damage event, whether or not the form changed.
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3, Color.White);
        }

        public override void Update(GameTime time)
        {
            // SpawnEffect receives the current position and rotation on each update, before the
            // base update runs.
            SpawnEffect(spawnGC_, this.position_, this.rotation_);
            dt_ += time.ElapsedGameTime.Milliseconds;
            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            // KillPlayerOnContact is called with 50 on every draw, before the sprite is drawn.
            KillPlayerOnContact(50);

            // Spin from elapsed time: dt_ of 1000 ms gives a rotation offset of 5, so the offset
            // grows by 5 each second.
            Components.GraphicsComponent.Rotation_Offset = dt_ / 200f;
            base.Draw(batch);
        }
    }
}
