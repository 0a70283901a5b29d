/*
 * Models a web projectile that flies as a spit sprite and then settles into a stationary web that
 * slows nearby players and torpedoes. One of the two public Initialize overloads must run before
 * each launch. Each overload sets what makes the web settle, either reaching a target point or a
 * flight timer, then the private Initialize resets components, graphics and counters so the same
 * instance can be launched again. Update drives both phases through deployed_ and the shared ctr_.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Player_Object;
using Microsoft.Xna.Framework.Input;

namespace ThirtySevenDaysToDie.Objects.Bullets
{
    public class Web : GameObject
    {
        /// <summary>
        /// Millisecond counter used by both phases: it counts flight time before Deploy and
        /// lifetime after it, and Deploy sets it back to 0 between them.
        /// </summary>
        int ctr_;
        /// <summary>
        /// spit_ is drawn during flight; the settled web uses webG_ or webRB_ instead.
        /// </summary>
        GraphicsComponent spit_;
        GraphicsComponent webG_;
        GraphicsComponent webRB_;
        /// <summary>
        /// Set by Initialize to webG_ for ObjectColor.none and to webRB_ otherwise; it joins the
        /// component list only when Deploy runs.
        /// </summary>
        GraphicsComponent gCcurrent_;
        PhysicsComponent pC_;

        /// <summary>
        /// Both are in milliseconds; each public Initialize overload overwrites FLYDURATION.
        /// </summary>
        public int LIFECTR = 30000;
        public int FLYDURATION = 3000;
        bool deployed_ = false;
        Matrix world_ = Matrix.Identity;

        /// <summary>
        /// Point where the flying web settles: Update deploys once position_ is within 30 units of
        /// it.
        /// </summary>
        Vector2 targetPosition_ = Vector2.Zero;

        public Web() :
            base("WEB", BulletsResource.getInstance, 4)
        {
            SCORE = 10;
            hpMax_ = 3;

            Texture2D tex = res_.LoadAsset(objectName_, "WEBSPIT");
            spit_ = new GraphicsComponent("WEBSPIT", this, tex, tex);

            tex = res_.LoadAsset(objectName_, "WEBG");
            webG_ = new GraphicsComponent("WEB", this, tex, tex);

            Texture2D tex1 = res_.LoadAsset(objectName_, "WEBR");
            Texture2D tex2 = res_.LoadAsset(objectName_, "WEBB");
            webRB_ = new GraphicsComponent("WEB", this, tex1, tex2);

            // The web is set non-collidable; its slowing effect comes from the distance checks in
            // Update rather than from collisions.
            pC_ = new PhysicsComponent(30, false, this);
            pC_.MaxVelocity = 600;
            pC_.Velocity = 600;
            pC_.IsAccelerating = true;
            pC_.FollowRotation = false;
            pC_.Collidable = false;
        }

        /// <summary>
        /// The targeted overload restores the default FLYDURATION, so a timer set by an earlier
        /// launch does not limit the flight.
        /// </summary>
        public void Initialize(ObjectColor color, Vector2 position, Vector2 targetPosition, float rotation)
        {
            targetPosition_ = targetPosition;
            FLYDURATION = 3000;
            Initialize(color, position, rotation);
        }

        /// <summary>
        /// The timed overload moves targetPosition_ out of reach, so only the timer settles the web.
        /// </summary>
        public void Initialize(ObjectColor color, Vector2 position, int timer, float rotation)
        {
            FLYDURATION = timer;
            targetPosition_ = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            Initialize(color, position, rotation);
        }

        private void Initialize(ObjectColor color, Vector2 position, float rotation)
        {
            //remove all
            this.Components.Clear();
            // Rebuilds the list from scratch so a web graphic left by an earlier Deploy is
            // dropped, and flight starts with only physics and the spit sprite.
            this.Components.Add(pC_);
            this.Components.Add(spit_);

            color_ = color;
            if(color == ObjectColor.none)
            {
                gCcurrent_ = webG_;
            }
            else
            {
                gCcurrent_ = webRB_;
            }            
            position_ = position;
            rotation_ = rotation;
            this.Components.PhysicsComponent.Position = position;
            this.Components.PhysicsComponent.Rotation = rotation;
            this.Components.PhysicsComponent.MaxVelocity = 600;
            this.Components.PhysicsComponent.Velocity = 600;
            // Transforming the origin by this translate-then-rotate matrix gives (0, -MaxVelocity
            // / 50) rotated by rotation_. With MaxVelocity 600 that is (0, -12), so rotation 0
            // launches with linear velocity (0, -12).
            world_ = Matrix.CreateTranslation(new Vector3(0, -this.Components.PhysicsComponent.MaxVelocity / 50, 0)) * Matrix.CreateRotationZ(rotation_);
            this.Components.PhysicsComponent.LinearVelocity = Vector2.Transform(Vector2.Zero, world_);
            // After the rebuild the list holds only pC_ and spit_, so this places and colors the
            // flight sprite.
            this.Components.GraphicsComponent.SetTransform(position, rotation);
            this.Components.GraphicsComponent.ObjectColor = color;
            gCcurrent_.ObjectColor = color;           
            // Restores health, life, counter and phase so a reused Web starts its flight like a
            // new one.
            hp_ = hpMax_;
            isAlive_ = true;
            ctr_ = 0;
            spit_.Enabled = true;
            deployed_ = false;
        }

        public override void Delete()
        {
            base.Delete();
        }

        private void  Deploy()
        {
            // Restarting ctr_ makes the LIFECTR countdown measure time since deployment, not total
            // time.
            ctr_ = 0;
            this.Components.PhysicsComponent.LinearVelocity = Vector2.Zero;
            gCcurrent_.SetTransform(position_, rotation_);
            // Swaps the spit sprite for the web graphic chosen in Initialize, placed at the
            // current position and rotation.
            this.Components.Remove(spit_);
            this.Components.Add(gCcurrent_);
            deployed_ = true;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            
            // With the timed overload targetPosition_ is at infinity, so this distance never drops
            // below 30 and only the FLYDURATION branch can deploy.
            if(!deployed_ && Vector2.Distance(position_, targetPosition_) < 30)
            {
                Deploy();
            }

            if(deployed_)
            {
                // Once ctr_ reaches LIFECTR (30000 ms), Kill runs; the slowing loops below still
                // run in that same call.
                if (ctr_ < LIFECTR)
                {
                    ctr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    Kill();
                }

                // Players are slowed when inside a 50 unit circle, on every update, with no check
                // for being already slowed.
                foreach(Player_Object.Player NPC in GameData.LEVEL.LevelData.Players.GameObjects)
                {
                    if(NPC.isAlive && Vector2.Distance(position_, NPC.Position) < 50 )
                    {
                        NPC.SlowDown();
                    }
                }

                foreach(Torpedo t in GameData.LEVEL.LevelData.Torpedos.GameObjects)
                {
                    // Torpedoes use a 50 unit square instead of a circle, so an offset of (40, 40)
                    // counts even though it is about 56.6 away. Torpedoes with IsSlowed already
                    // true are skipped.
                    if (t.isAlive && !t.IsSlowed && Math.Abs(position_.X - t.Position.X) <= 50 && Math.Abs(position_.Y - t.Position.Y) <= 50)
                    {
                        t.SlowDown();
                    }
                }
            }
            else
            {
                // Flight timer: at 16 ms per frame, a FLYDURATION of 3000 deploys after about 188
                // updates if the target is not reached first.
                if(ctr_ < FLYDURATION)
                {
                    ctr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    Deploy();
                }
                
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }

        /// <summary>
        /// True from Deploy until the next Initialize.
        /// </summary>
        public bool isDeployed
        {
            get { return deployed_; }
        }
    }
}
