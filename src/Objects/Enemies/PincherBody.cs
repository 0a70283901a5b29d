/*
 * An enemy that moves under physics and shows an animated head sprite. It can be switched into a
 * disconnected state, in which a spinning bounce sprite is drawn instead. The constructor builds
 * the graphics, the physics and the death handlers. Initialize then resets position, motion,
 * health and flags for each spawn and must run before use. Disconnect picks a random drift
 * direction, allows a higher speed with acceleration, disables the main graphic and sets the spin
 * that Update accumulates and Draw applies. On death, a blood pop and particle bursts are spawned
 * and the level's handlers are notified.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Effect_Objects;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class PincherBody : GameObject
    {
        private Boolean disconnected_;
        private float rot_;
        private float dcRotation_;
        private float PI2 = (float)(Math.PI * 2);     // 360 degrees

        private GraphicsComponent gcDisconnected_;
        private GraphicsComponent spawnGC_;

        public PincherBody()
            : base("PINCHER", EnemiesResource.getInstance, 2)
        {
            SCORE = 15;
            hpMax_ = 3;
            ObjectColor = ObjectColor.blue;

            Texture2D texture = res_.LoadAsset(objectName_, "PINCHER_BODY");

            // The spawn effect uses a single 200x142 frame of the body texture. Initialize resets
            // it and Update runs SpawnEffect on it every frame.
            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, texture, texture, new Vector2(200, 142));
            Animation aBody = new Animation(200, 142, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", aBody);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            Components.Add(spawnGC_);

            GraphicsComponent pBodyGC = new GraphicsComponent("PINCHER_HEAD", this, texture, texture, new Vector2(200, 142));

            // The head strip is 800 pixels wide and holds four frames of 200x142, which matches
            // the component's frame size.
            Animation aHead = new Animation(800, 142, 4, 0, 0, 25, 1);
            

            pBodyGC.AnimatingSprite.Animations.Add("Anim", aHead);

            pBodyGC.AnimatingSprite.CurrentAnimation = "Anim";
            pBodyGC.AnimatingSprite.StartAnimation();

            Components.Add(pBodyGC);

            Texture2D dTexture = res_.LoadAsset(objectName_, "PINCHER_BOUNCE");

            // The bounce sprite is not added to Components; Update and Draw drive it directly, and
            // only while the body is disconnected.
            gcDisconnected_ = new GraphicsComponent("PINCHER_BOUNCE", this, dTexture, dTexture, new Vector2(84, 69));
            Animation dAnim = new Animation(336, 69, 4, 0, 0, 15, 1);

            gcDisconnected_.AnimatingSprite.Animations.Add("Anim", dAnim);

            gcDisconnected_.AnimatingSprite.CurrentAnimation = "Anim";
            gcDisconnected_.AnimatingSprite.StartAnimation();

            PhysicsComponent physics = new PhysicsComponent(30, false, this);

            physics.MaxVelocity = 200;
            // Normal movement speed is 200; Disconnect raises it to 700.
            physics.Velocity = 200;

            physics.FollowRotation = false;

            Components.Add(physics);

            // Handlers run in subscription order, so the local blood effect runs before the
            // level's own death handler.
            OnDeath += new DeathHandler(PincherBody_OnDeath);
            OnDying += new DeathHandler(GameData.LEVEL.Enemy_OnDying);
            OnDeath += new DeathHandler(GameData.LEVEL.Enemy_OnDeath);
        }

        public void Initialize(Vector2 position, float rotation)
        {
            position_ = position;

            Components.PhysicsComponent.Initialize();
            Components.PhysicsComponent.Position = position;

            // Clears motion left over from an earlier Disconnect, so the body starts with no drift
            // and no acceleration.
            components_.PhysicsComponent.IsAccelerating = false;
            components_.PhysicsComponent.LinearVelocity = Vector2.Zero;

            Components.GraphicsComponent.SetTransform(position, rotation);
            components_.GraphicsComponent.Rotation_Offset = 0;
            components_.GraphicsComponent.Enabled = true;

            hp_ = hpMax_;

            isAlive_ = true;
            // Clearing the flag stops the bounce sprite from updating and drawing.
            disconnected_ = false;
            isDying = false;

            ResetSpawnEffect(spawnGC_, ObjectColor.none, position_, rotation_);

            base.Initialize();
        }

        private void PincherBody_OnDeath(GameObject me, GameObject source)
        {
            BloodPop blood = GameData.LEVEL.LevelData.BloodPops.AddObject();

            if (blood != null)
                blood.Initialize(me.Position, ObjectColor);

            // Bloodspatter
            GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(position_, 1f, null);

            // Two bursts from particle system 9, the first tinted blue and the second white.
            GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position_, 4f, Color.Blue);

            GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position_, 4f, Color.White);
        }

        public override void Delete()
        {
            base.Delete();
        }

        public void Disconnect()
        {
            // A random angle in [0, 2π) sets the drift direction; the resulting vector is scaled
            // by 10 to form the initial velocity.
            float rando = (float)GlobalData.RND.NextDouble() * (float)Math.PI * 2;
            Vector2 lVel = GlobalFunctions.RotationToVector(rando) * (10);

            // Raises the cap and target speed from 200 to 700 and turns acceleration on, so the
            // body speeds up from its small initial drift.
            components_.PhysicsComponent.MaxVelocity = 700;
            components_.PhysicsComponent.Velocity = 700;
            components_.PhysicsComponent.IsAccelerating = true;

            components_.PhysicsComponent.LinearVelocity = lVel;

            components_.GraphicsComponent.Enabled = false;

            disconnected_ = true;

            // Spin per update is a random value in [-0.5, 0.5) radians. For example, 0.3 gives 3.0
            // radians after 10 updates, with Update wrapping the total at 2π.
            rot_ = (float)GlobalData.RND.NextDouble() - .5f;
        }

        public override void Update(GameTime time)
        {
            SpawnEffect(spawnGC_, position_, rotation_);

            //can kill player on contact
            KillPlayerOnContact(35);

            base.Update(time);

            if (disconnected_)
            {
                dcRotation_ = (rot_ + dcRotation_) % PI2;
                gcDisconnected_.Update(time);
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);

            if (disconnected_)
            {
                gcDisconnected_.SetTransform(position_, dcRotation_);
                gcDisconnected_.Draw(batch);
            }
        }
    }
}
