/*
 * A small projectile thrown out by a bursting Blob. Initialize places it and gives it a random
 * heading at speed 6 through its physics component. Each update leaves a faint green particle
 * trail and kills any player within 40 units. Any physics collision kills the shot, and its death
 * handler plays green splatter effects and a sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Graphics;

using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Effect_Objects;

using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class BlobShot : GameObject
    {


        public BlobShot()
            : base("BLOB", EnemiesResource.getInstance, 2)
        {
            hpMax_ = 1;
            SCORE = 10;
            GraphicsComponent g = new GraphicsComponent(objectName_, this, res_.LoadAsset(objectName_, "BLOBSR"), res_.LoadAsset(objectName_, "BLOBSB"), new Vector2(31, 24));
            Animation anim = new Animation(124, 24, 4, 0, 0, 10, 1);
            g.AnimatingSprite.Animations.Add("anim", anim);
            g.AnimatingSprite.StartAnimation();
            g.Size = 1.5f;
            Components.Add(g);

            //add a physics component to this thing
            PhysicsComponent p = new PhysicsComponent(30, false, this);
            p.MaxVelocity = 300;
            p.Acceleration_Factor = 50;
            p.FollowRotation = false;
            p.OnCollision += new PhysicsComponent.MovementCompleteHandler(pC_OnCollision);
            Components.Add(p);

            //attach a death listner
            OnDeath += new DeathHandler(Ball_OnDeath);
        }

        void pC_OnCollision()
        {
            // Ends the shot on the first collision the physics component reports.
            this.Kill();
        }

        public void Initialize(Vector2 position, ObjectColor color)
        {
            color_ = color;
            Position = position;
            // The angle is uniform over a full circle, and the unit direction scaled by 6 becomes
            // the starting velocity.
            float angle = ((float)GlobalData.RND.NextDouble() * MathHelper.Pi * 2);
            Vector2 vec = GlobalFunctions.RotationToVector(angle);
            vec *= 6;
            Components.PhysicsComponent.IsAccelerating = true;
            Components.PhysicsComponent.LinearVelocity = vec;
            this.Components.PhysicsComponent.Initialize();
            this.Components.GraphicsComponent.ObjectColor = color;
            this.Components.GraphicsComponent.SetTransform(position, 0);
            hp_ = hpMax_;
            isAlive_ = true;
        }

        void Ball_OnDeath(GameObject me, GameObject source)
        {

            BloodPop pop = GameData.LEVEL.LevelData.BloodPops.AddObject();
            if (pop != null)
            {
                pop.Initialize(me.Position, this.ObjectColor);
                pop.Components.GraphicsComponent.Color = Color.Green;
            }
            GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(position_, 1f, Color.Green);
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, .75f, Color.Green);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3f, Color.Green);

            SoundsResource.Play(SoundsList.SQUISHY_DEATH, position_);
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            // An alpha of 50 out of 255 keeps the trail mostly transparent. It is emitted every
            // update, before the contact check and the base update.
            GameData.LEVEL.LevelData.ParticleSystems[0].AddParticles(position_, .2f, new Color(0, 255, 0, 50));
            KillPlayerOnContact(40);
            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
