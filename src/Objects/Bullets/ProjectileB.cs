/*
 * An enemy projectile that fades in over its first 100 ms and flies at a set velocity. It dies
 * after 2000 ms of accumulated time or on a physics collision. The constructor builds the looping
 * graphics and the physics once. Initialize resets timers, pose and velocity so the same object
 * can be fired again. On death it emits particles at its position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Bullets
{
    public class ProjectileB : GameObject
    {
        public const int DAMAGE = 1;
        private int xCtr_;
        private int ctr_;
        public int LIFE = 2000;

        private int XPARENCYTIMER = 100;

        private Matrix world_ = Matrix.Identity;
        private Color expColor = new Color(238, 255, 53);

        public ProjectileB()
            : base("BULLETENEMY", BulletsResource.getInstance, 1)
        {
            Texture2D t = res_.LoadAsset(objectName_);

            GraphicsComponent gc = new GraphicsComponent(objectName_, this, t, t, new Vector2(32, 32));

            // The animation named "flash" has 4 frames; StartAnimation is called without setting
            // CurrentAnimation.
            Animation animFire = new Animation(128, 32, 4, 0, 0, 10, 1);
            gc.AnimatingSprite.Animations.Add("flash", animFire);
            gc.AnimatingSprite.StartAnimation();

            gc.ObjectColor = ObjectColor.red;
            components_.Add(gc);

            PhysicsComponent physics = new PhysicsComponent(10.0f, false, this);
            physics.FollowRotation = false;
            physics.OnCollision += new PhysicsComponent.MovementCompleteHandler(OnCollision);
            components_.Add(physics);

            OnDeath += new DeathHandler(ProjectileB_OnDeath);
        }

        public void Initialize(Vector2 position, float rotation, float velocity)
        {
            xCtr_ = 0;

            // Alpha starts at 0, and Update raises it to opaque.
            components_.GraphicsComponent.Color = new Color(1f, 1f, 1f, 0f);

            position_ = position;
            rotation_ = rotation;
            ObjectColor = ObjectColor.red;
            components_.GraphicsComponent.SetTransform(position, rotation);
            components_.PhysicsComponent.Position = position;
            components_.PhysicsComponent.Rotation = rotation;
            components_.PhysicsComponent.IsAccelerating = true;
            // Transforming the origin by translate-then-rotate yields the rotated translation,
            // which becomes the velocity. For example, velocity 500 and rotation 0 give (0, -10);
            // rotation π/2 gives (10, 0).
            world_ = Matrix.CreateTranslation(new Vector3(0, (-velocity / 50), 0)) *
                Matrix.CreateRotationZ(rotation_);
            components_.PhysicsComponent.LinearVelocity = Vector2.Transform(Vector2.Zero, world_);
            components_.PhysicsComponent.Initialize();
            ctr_ = 0;
            isAlive_ = true;
        }

        private void OnCollision()
        {
            Kill();
        }

        void ProjectileB_OnDeath(GameObject me, GameObject source)
        {
            GameData.LEVEL.LevelData.ParticleSystems[8].AddParticles(position_, 1.0f, expColor);
            GameData.LEVEL.LevelData.ParticleSystems[10].AddParticles(position_, 2.0f, expColor);
        }

        public override void Update(GameTime time)
        {

            if (!isAlive_)
                return;
            // The lifetime counter grows by each frame's elapsed milliseconds. Once it reaches
            // LIFE, Kill is called on a later Update.
            if (ctr_ < LIFE)
                ctr_ += time.ElapsedGameTime.Milliseconds;
            else
                Kill();

            base.Update(time);
            if (xCtr_ < XPARENCYTIMER)
            {
                xCtr_ += time.ElapsedGameTime.Milliseconds;
                // Alpha ramps as xCtr_ / 100. For example, after a 16 ms frame it is 0.16, and
                // from 100 ms on the color is plain white.
                components_.GraphicsComponent.Color = new Color(1, 1, 1, (float)xCtr_ / (float)XPARENCYTIMER);
            }
            else
                components_.GraphicsComponent.Color = Color.White;
            KillPlayerOnContact(35);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
