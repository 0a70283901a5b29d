/*
 * A chasing enemy with two red/blue graphics components: a single-frame spawn sprite kept in
 * spawnGC_, and an animated body. Both are turned by a half-turn rotation offset. A physics
 * component with AI and an AI component set to chase players drive its movement. Initialize places
 * it, sets its speed to 200, starts AI aimed at the closest target and resets the spawn effect.
 * Each Update advances the spawn effect, raises the maximum speed, checks player contact within 45
 * and then runs the base update. Death plays a sound and spawns a blood pop and particles in the
 * eye's color.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Effect_Objects;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class EliteEye : GameObject
    {
        /// <summary>
        /// Max speed ceiling for the ramp in Update. Starting from 200 at 0.1 per Update, the cap
        /// is reached after about 3000 updates; the ramp counts frames, not time.
        /// </summary>
        private const int VELOCITYLIMIT = 500;

        /// <summary>
        /// Kept as a field so Initialize and Update can pass this component to the static spawn
        /// effect helpers.
        /// </summary>
        private GraphicsComponent spawnGC_;

        public EliteEye()
            : base("EEYE", EnemiesResource.getInstance, 2)
        {
            this.SCORE = 40;
            this.hpMax_ = 3;

            Texture2D temp = res_.LoadAsset(objectName_, "EEYER");
            Texture2D temp2 = res_.LoadAsset(objectName_, "EEYEB");
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, temp, temp2, new Vector2(128, 128));
            Animation spawnAnim2 = new Animation(128, 128, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", spawnAnim2);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            spawnGC_.Rotation_Offset = MathHelper.Pi;
            this.Components.Add(spawnGC_);

            GraphicsComponent GC = new GraphicsComponent(objectName_, this, temp, temp2, new Vector2(128, 128));
            Animation anim = new Animation(512, 256, 8, 0, 0, 10, 2);
            GC.AnimatingSprite.Animations.Add("Anim", anim);
            GC.AnimatingSprite.CurrentAnimation = "Anim";
            GC.AnimatingSprite.StartAnimation();
            GC.Rotation_Offset = MathHelper.Pi;
            GC.Size = 1;
            this.Components.Add(GC);

            // The 300 set here is replaced by 200 in Initialize.
            PhysicsComponent PC = new PhysicsComponent(60, false, this);
            PC.MaxVelocity = 300;
            PC.Collide = true;
            PC.AI = true;
            PC.weight4 = 8f;
            this.Components.Add(PC);

            AIComponent<GameObject> aic = 
                            new AIComponent<GameObject>(70, this);
            // The AI component is flagged to chase players, and Initialize later starts it in
            // TargetSelection.Closest mode.
            aic.isChasingPlayer = true;
            components_.Add(aic);
            OnDeath += new DeathHandler(Eye_OnDeath);
        }

        /// <summary>
        /// Initializes the eye's position and rotation
        /// </summary>
        /// <param name="color">The type of color (red/blue) this object will be</param>
        /// <param name="position">The position (Vector2) of this object</param>
        /// <param name="rotation">The rotation of this object</param>
        public void Initialize(ObjectColor color, Vector2 position, float rotation)
        {
            color_ = color;
            position_ = position;
            rotation_ = rotation;
            this.Components.PhysicsComponent.Position = position;
            this.Components.PhysicsComponent.Rotation = rotation;
            // Resets both speeds to 200 on every spawn, which undoes the ramp from any earlier
            // life.
            this.Components.PhysicsComponent.Velocity = 200f;
            this.Components.PhysicsComponent.MaxVelocity = 200f;
            this.Components.PhysicsComponent.Initialize();
            this.Components.GraphicsComponent.SetTransform(position, rotation);
            this.Components.GraphicsComponent.ObjectColor = color;
            this.Components.AIComponent.Initialize(true, TargetSelection.Closest);

            // Restarts the spawn sprite at the new position, rotation and color before the eye is
            // marked alive.
            GameObject.ResetSpawnEffect(spawnGC_, color, position_, rotation_);
            hp_ = hpMax_;
            isAlive_ = true;
            base.Initialize();
        }

        private void Eye_OnDeath(GameObject me, GameObject source)
        {
            SoundsResource.Play(SoundsList.SQUISHY_DEATH, position_, 1);

            BloodPop pop = GameData.LEVEL.LevelData.BloodPops.AddObject();
            // The pool can return null, and then no blood pop is shown.
            if (pop != null)
            {
                pop.Initialize(position_, ObjectColor);
                // The pop's tint is forced to match the eye's color.
                pop.Components.GraphicsComponent.Color = ObjectColor == ObjectColor.red ? Color.Red : Color.Blue;
            }

            GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(
                                                                position_, 
                                                                1f, 
                                                                ObjectColor == ObjectColor.red ? 
                                                                Color.Red : Color.Blue);        
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(
                                                                position_, 
                                                                0.75f, 
                                                                ObjectColor == ObjectColor.red ? 
                                                                Color.Red : Color.Blue);

            // System 11 is fed twice, once in the eye's color and once in white.
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(
                                                                position_,
                                                                3f,
                                                                ObjectColor == ObjectColor.red ?
                                                                Color.Red : Color.Blue);

            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(
                                                                position_,
                                                                3f,
                                                                Color.White);
        }

        /// <summary>
        /// Deletes this object
        /// </summary>
        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            // Runs every frame, before the speed ramp and the contact check.
            GameObject.SpawnEffect(
                spawnGC_,
                position_,
                rotation_
            );

            // Adds 0.1 per Update until MaxVelocity reaches 500. Float steps may overshoot 500
            // slightly on the last step.
            if (components_.PhysicsComponent.MaxVelocity < VELOCITYLIMIT)
            {
                components_.PhysicsComponent.MaxVelocity += 0.1f;
            }

            // The contact check runs before base.Update in each frame.
            base.KillPlayerOnContact(45);

            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
