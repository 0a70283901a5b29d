/*
 * Defines a one-hit-point enemy that chases the player and speeds up over time. The constructor
 * attaches a separate spawn graphics component and the main animated one, both built from the same
 * sprite and mask, then a physics component and an AI component set to chase the player.
 * Initialize must run before use: it places the object, resets speed, health and the spawn effect,
 * and sets the colour. Update advances the spawn effect, raises the speed cap, checks player
 * contact and then runs the base update. On death it plays a sound and spawns a blood pop and
 * particle bursts tinted by its colour.
 */
using System;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Effect_Objects;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class Eye : GameObject
    {
        /// <summary>
        /// Upper bound for the speed-cap ramp in Update.
        /// </summary>
        private const int VELOCITYLIMIT = 500;
        /// <summary>
        /// Kept in a field because Initialize and Update must pass this specific component to the
        /// spawn-effect helpers.
        /// </summary>
        private GraphicsComponent spawnGC_;

        public Eye()
            :
            base("EYE", (Resources.TextureResource)Resources.EnemiesResource.getInstance, 2)
        {
            SCORE = 10;  
            hpMax_ = 1;

            Microsoft.Xna.Framework.Graphics.Texture2D sprite = res_.LoadAsset(objectName_, "EYER");
            Microsoft.Xna.Framework.Graphics.Texture2D spriteMask = res_.LoadAsset(objectName_, "EYEB");

            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this,sprite, spriteMask, new Vector2(128.0f, 128.0f));
            global::ThirtySevenDaysToDie.Graphics.Animation spawnAnimation = new global::ThirtySevenDaysToDie.Graphics.Animation(128, 128, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", spawnAnimation);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            // An offset of pi draws the sprite half a turn from the object's rotation; the main
            // component below uses the same offset.
            spawnGC_.Rotation_Offset = (float)Math.PI;
            components_.Add(spawnGC_);

            GraphicsComponent gc = new GraphicsComponent(objectName_, this, sprite, spriteMask, new Vector2(128.0f, 128.0f));
            Graphics.Animation animation = new global::ThirtySevenDaysToDie.Graphics.Animation(512, 256, 8, 0, 0, 10, 2);
            gc.AnimatingSprite.Animations.Add("Anim", animation);
            gc.AnimatingSprite.CurrentAnimation = "Anim";
            gc.AnimatingSprite.StartAnimation();
            gc.Rotation_Offset = (float)Math.PI;
            gc.Size = 1.0f;
            components_.Add(gc);

            // The 300 cap set here is replaced by 200 in Initialize, which is the value Update
            // ramps from.
            PhysicsComponent pc = new PhysicsComponent(60, false, this);
            pc.MaxVelocity = 300.0f;
            pc.Collide = true;
            pc.AI = true;
            pc.weight4 = 8.0F;
            
            components_.Add(pc);

            // The AI component chases the player; Initialize later sets it to closest-target
            // selection.
            AIComponent<GameObject> aic = new AIComponent<GameObject>(70,this);
            aic.isChasingPlayer = true;
            
            components_.Add(aic);

            this.OnDeath += new GameObject.DeathHandler(Eye_OnDeath);
        }

        /// <summary>
        /// Writes position and rotation both to the object and to its physics and graphics
        /// components so that they agree from the first frame.
        /// </summary>
        public void Initialize(ObjectColor color, Vector2 position, float rotation)
        {
            this.color_ = color;
            this.position_ = position;
            this.rotation_ = rotation;
            components_.PhysicsComponent.Position = position;
            components_.PhysicsComponent.Rotation = rotation;
            // Start speed and cap are both 200; Update then lifts the cap by 0.1 per call.
            components_.PhysicsComponent.Velocity = 200;
            components_.PhysicsComponent.MaxVelocity = 200;
            components_.PhysicsComponent.Initialize();
            components_.GraphicsComponent.SetTransform(position, rotation);
            components_.GraphicsComponent.ObjectColor = color;

            components_.AIComponent.Initialize(true, TargetSelection.Closest);

            ResetSpawnEffect(spawnGC_, color, this.position_, this.rotation_);
            // Restores health (1) and the alive flag, so an Eye initialized again starts fresh.
            hp_ = hpMax_;
            isAlive_ = true;
        }

        private void Eye_OnDeath(GameObject me, GameObject source)
        {
            Resources.SoundsResource.Play(Resources.SoundsList.SQUISHY_DEATH, position_, 1.0f);

            // AddObject can return null, as the check shows; the blood pop is then skipped, but
            // the sound and particles below still play.
            BloodPop bp = GameData.LEVEL.LevelData.BloodPops.AddObject();
            if (bp != null)
            {
                bp.Initialize(position_, this.ObjectColor);
                // Only red maps to red; every other ObjectColor value gives blue, and the particle
                // calls below use the same rule.
                bp.Components.GraphicsComponent.Color = ((ObjectColor == ObjectColor.red) ? Color.Red : Color.Blue);
            }

            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Explosion].AddParticles(position_, 1f, ((ObjectColor == ObjectColor.red) ? Color.Red : Color.Blue));
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Blood].AddParticles(position_, .75f, ((ObjectColor == ObjectColor.red) ? Color.Red : Color.Blue));
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ExplosionSmoke].AddParticles(position_, 3f, ((ObjectColor == ObjectColor.red) ? Color.Red : Color.Blue));
            // A second, white smoke burst is layered at the same spot on top of the tinted one.
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ExplosionSmoke].AddParticles(position_, 3f, Color.White);
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            SpawnEffect(spawnGC_, position_, rotation_);
            // The step is per call, not scaled by time: going from 200 to 500 takes about 3000
            // Updates, about 50 seconds at 60 updates per second.
            if (components_.PhysicsComponent.MaxVelocity < VELOCITYLIMIT)
            {
                components_.PhysicsComponent.MaxVelocity+=0.1f;
            }
            KillPlayerOnContact(45);
            // Runs after the contact check, so the check uses the position from the previous
            // update.
            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
