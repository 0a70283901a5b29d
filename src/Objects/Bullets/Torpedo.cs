/*
 * A homing missile. Initialize launches it with a small linear velocity and picks a target player.
 * Each Update counts toward LIFETIME and then calls Kill. The missile flies unguided for
 * ACTIVATION ms, then turns on physics AI and steers at its target while damping its linear
 * velocity and emitting smoke. SlowDown freezes it for SLOWDOWN ms. Explode, run from the death
 * handler and whenever a living player is within 80 units, damages nearby torpedoes, webs and p1
 * spider boss shields, and calls KillPlayerOnContact. In multiplayer the target is re-rolled every
 * TARGET_SWITCH_DELAY ms.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss;
using ThirtySevenDaysToDie.Objects.Player_Object;
using ThirtySevenDaysToDie.Objects.Enemies;

namespace ThirtySevenDaysToDie.Objects.Bullets
{
    /// <summary>
    /// A homing missile that chases the players
    /// </summary>
    public class Torpedo : GameObject
    {
        public int DAMAGE = 10;
        public int ACTIVATION = 500;    //Time it takes the missile to become smart
        /// <summary>
        /// Milliseconds of flight before Update starts calling Kill.
        /// </summary>
        public int LIFETIME = 5000;

        /// <summary>
        /// Milliseconds between smoke puffs. The constructor also uses it as the animation argument
        /// and as SCORE.
        /// </summary>
        private const int SMOKECD = 10;
        /// <summary>
        /// Milliseconds a SlowDown lasts before speed is restored to 300.
        /// </summary>
        private const int SLOWDOWN = 1000;
        private const int TARGET_SWITCH_DELAY = 5 * 1000;

        private int smokeCtr_;
        private int lifeCtr_;
        /// <summary>
        /// Shared counter: it times activation first, then slowdowns. Activation resets it to 0, so
        /// a slowdown always counts from zero.
        /// </summary>
        private int ctr_;
        private int targetSwitchCtr_;
        private bool activated_;
        private bool slowed_;
        private Player target_;

        /// <summary>
        /// Constructor for the missile
        /// </summary>
        public Torpedo()
            : base("MISSILE", BulletsResource.getInstance, 1)
        {
            // SCORE is set from SMOKECD, giving 10.
            this.SCORE = SMOKECD;
            this.hpMax_ = 1;
            
            Texture2D temp = res_.LoadAsset(this.objectName_, null);
            GraphicsComponent GC = new GraphicsComponent(objectName_, this, temp, temp, new Vector2(38, 91));
            // The red and blue animations differ only in their fourth argument, 0 versus 76.
            Animation anim = new Animation(76, 91, 2, 0, 0, SMOKECD, 1);
            Animation anim2 = new Animation(76, 91, 2, 76, 0, SMOKECD, 1);
            GC.AnimatingSprite.Animations.Add("red", anim);
            GC.AnimatingSprite.Animations.Add("blue", anim2);
            GC.AnimatingSprite.StartAnimation();
            this.Components.Add(GC);

            // Physics begins with AI off and collisions off. Update turns AI on once the missile
            // activates.
            PhysicsComponent PC = new PhysicsComponent(40, false, this);
            PC.MaxVelocity = 300;
            PC.Velocity = 300;
            PC.Acceleration_Factor = 800;
            PC.AI = false;
            PC.Collidable = false;

            this.Components.Add(PC);

            OnDeath += new DeathHandler(Torpedo_OnDeath);
        }

        public bool IsSlowed
        {
            get { return slowed_; }
        }

        /// <summary>
        /// Initializes a missile to be fired
        /// </summary>
        /// <param name="color">The color of the missile (Red or Blue)</param>
        /// <param name="position">The position of the missile to be fired</param>
        /// <param name="rotation">The rotation (direction) the missile will be fired in</param>
        public void Initialize(ObjectColor color, Vector2 position, float rotation)
        {
            color_ = color;
            position_ = position;
            rotation_ = rotation;
            this.Components.PhysicsComponent.Position = position;
            this.Components.PhysicsComponent.Rotation = rotation;
            // The launch direction is the rotation minus a quarter turn, scaled by 7, so the
            // unguided phase starts slowly while acceleration is enabled.
            Vector2 temp = (GlobalFunctions.RotationToVector(rotation - MathHelper.PiOver2));
            temp *= 7;
            this.Components.PhysicsComponent.FollowRotation = false;
            this.Components.PhysicsComponent.IsAccelerating = true;
            this.Components.PhysicsComponent.LinearVelocity = temp;
            this.Components.PhysicsComponent.AI = false;
            this.Components.PhysicsComponent.MaxVelocity = 300;
            this.Components.PhysicsComponent.Velocity = 300;
            this.Components.GraphicsComponent.SetTransform(position, rotation);
            this.Components.GraphicsComponent.ObjectColor = color;
            if (color == ObjectColor.red)
            {
                this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "red";
            }
            else
            {
                this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "blue";
            }

            hp_ = hpMax_;
            isAlive_ = true;

            {
                int k = 0;
                // Single player always targets index 0. In multiplayer, Next(0, 2) gives 0 or 1,
                // and 1 − k swaps to the other player if the pick is dead. If both are dead, a
                // dead player is still targeted.
                if (GlobalData.GameType == GameType.Multiplayer)
                {
                    // pick random player to target first
                    k = GlobalData.RND.Next(0, 2);
                    if (!GameData.LEVEL.LevelData.Players.GameObjects[k].isAlive)
                    {
                        k = 1 - k;
                    }
                }
                target_ = GameData.LEVEL.LevelData.Players.GameObjects[k];
            }
            // Resets the per-flight state, so a reinitialized missile starts unactivated, unslowed
            // and with fresh timers.
            activated_ = false;
            slowed_ = false;
            ctr_ = 0;
            lifeCtr_ = 0;
            smokeCtr_ = 0;

            isDying = false;
        }

        public override void Delete()
        {
            base.Delete();
        }

        private void Torpedo_OnDeath(GameObject me, GameObject source)
        {
            Explode();
            // Death effects: Explode's damage pass first, then particles and an explosion ring at
            // the missile's last position.
            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(position_, 1.0f);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position_, 1.0f);

            ExplosionRing ex = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
            // The ring pool can return null, and then no ring is shown.
            if (ex != null)
            {
                ex.Initialize(1f, 0.1f, position_, Color.White);
            }

            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(
                                                                position_,
                                                                0.75f,
                                                                Color.White);

            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(
                                                                position_,
                                                                3f);
        }

        public void SlowDown()
        {
            // Zeroing both speeds stops the missile, and the slowed_ flag stops steering. If
            // called before activation, the activation branch in Update runs first, so the pause
            // is timed only after activation.
            slowed_ = true;
            this.Components.PhysicsComponent.MaxVelocity = 0;
            this.Components.PhysicsComponent.Velocity = 0;
        }

        public void Explode()
        {
            // Damages every live torpedo within 100 units, which can include this missile itself
            // if it is in the list.
            foreach (Torpedo missile in GameData.LEVEL.LevelData.Torpedos.GameObjects)
            {
                float distance = Vector2.Distance(missile.Position, position_);
                if (distance < 100 && missile.isAlive_)
                {
                    missile.TakeDamage(DAMAGE, this);
                }
            }

            // Webs use a larger radius of 200, and ones already dying are skipped.
            foreach (Web w in GameData.LEVEL.LevelData.Webs.GameObjects)
            {
                if (Vector2.Distance(w.Position,position_) < 200 && !w.isDying)
                {
                    w.TakeDamage(DAMAGE,this);
                }
            }

            SoundsResource.Play(SoundsList.BOMB, position_);

            // Only bosses in phase p1 are hit, within 300 units, and the damage goes to their
            // Shield rather than the boss.
            foreach (SpiderBoss sb in GameData.LEVEL.LevelData.SpiderBoss.GameObjects)
            {
                if (sb.BossPhase == GameObjectPhase.p1)
                {
                    float distance = Vector2.Distance(position_, sb.Position);
                    if (distance < 300)
                    {
                        sb.Shield.TakeDamage(DAMAGE, this);
                    }
                }
            }

            // Passes 150, wider than the 80-unit trigger distance used in Update.
            base.KillPlayerOnContact(150);

        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Once the lifetime is reached, Kill is called, but the rest of this Update still
            // runs.
            if (lifeCtr_ < LIFETIME)
            {
                lifeCtr_ += time.ElapsedGameTime.Milliseconds;
            }
            else
            {
                Kill();
            }
            
            // Example at 16 ms frames: ctr_ reaches 512 after 32 frames, and the 33rd frame
            // activates AI steering and rotation following.
            if (!activated_){   //Not active yet
                if (ctr_ < ACTIVATION){             //Just increment ctr_
                    ctr_ += time.ElapsedGameTime.Milliseconds;
                }
                else{                               //Make it active
                    ctr_ = 0;
                    activated_ = true;
                    this.Components.PhysicsComponent.AI = true;
                    this.Components.PhysicsComponent.FollowRotation = true;
                }
            }
            else if (!slowed_)                      //If its not slowed, chase!
            {
                    // Retargets the steering every frame to the target's current position.
                    this.Components.PhysicsComponent.MoveToPoint(target_.Position);

                    // Damping applies only while both components are nonzero, and it touches one
                    // axis per frame: X is divided by 1.1 until |X| ≤ 10, then Y. Once both are at
                    // most 10, the velocity is zeroed. For example, X = 100 becomes 90.9, then
                    // 82.6.
                    if (this.Components.PhysicsComponent.LinearVelocity.X != 0f
                        && this.Components.PhysicsComponent.LinearVelocity.Y != 0f)
                    {
                        if (Math.Abs(this.Components.PhysicsComponent.LinearVelocity.X) > 10f)
                        {
                            this.Components.PhysicsComponent.LinearVelocity = new Vector2(this.Components.PhysicsComponent.LinearVelocity.X / 1.1f, this.Components.PhysicsComponent.LinearVelocity.Y);
                        }
                        else if (Math.Abs(this.Components.PhysicsComponent.LinearVelocity.Y) > 10f)
                        {
                            this.Components.PhysicsComponent.LinearVelocity = new Vector2(this.Components.PhysicsComponent.LinearVelocity.X, this.Components.PhysicsComponent.LinearVelocity.Y / 1.1f);
                        }
                        else
                        {
                            this.Components.PhysicsComponent.LinearVelocity = Vector2.Zero;
                        }
                    }
                    
                    // The smoke timer advances only while chasing, so no smoke appears before
                    // activation or during a slowdown.
                    if (smokeCtr_ > SMOKECD)
                    {
                        smokeCtr_ = 0;
                        GameData.LEVEL.LevelData.ParticleSystems[5].AddParticles(
                                                                            position_,
                                                                            0.30f);
                    }
                    else
                    {
                        smokeCtr_ += time.ElapsedGameTime.Milliseconds;
                    }
            }
            else
            {
                if (ctr_ < SLOWDOWN)
                {
                    ctr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    ctr_ = 0;
                    slowed_ = false;
                    this.Components.PhysicsComponent.MaxVelocity = 300;
                    this.Components.PhysicsComponent.Velocity = 300;
                }

            }

            // Explode runs once for each living player within 80 units, so two players in range
            // trigger it twice in the same frame.
            foreach (Player p in GameData.LEVEL.LevelData.Players.GameObjects)
            {
                if (p.isAlive && Vector2.Distance(position_,p.Position) < 80){
                    this.Explode();
                }
            }
            // Every 5000 ms a new target is rolled the same way as in Initialize. The counter is
            // not touched in single player.
            if (GlobalData.GameType == GameType.Multiplayer)
            {
                if (targetSwitchCtr_ < TARGET_SWITCH_DELAY)
                {
                    targetSwitchCtr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    targetSwitchCtr_ = 0;
                    int k = GlobalData.RND.Next(0, 2);
                    if (!GameData.LEVEL.LevelData.Players.GameObjects[k].isAlive)
                    {
                        k = 1 - k;
                    }
                    target_ = GameData.LEVEL.LevelData.Players.GameObjects[k];
                }
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
