/*
 * Player bullet: it is built once with physics and two graphics variants, and each shot goes
 * through Initialize, which places it, picks a variant and launches it along its rotation. Each
 * Update adds the frame's milliseconds toward LIFE and runs the base update. While the bullet is
 * alive and not dying, Update then checks the non-null enemy, boss and hazard lists in LevelData
 * in a fixed order for a hit. Most ordinary targets take damage only when their ObjectColor
 * matches color_, while bosses test distance rings and shields before passing damage to a part or
 * to the boss. A hit, a physics collision or the end of life calls Kill, and the death handler
 * spawns tinted particles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Bosses.Mothership;
using ThirtySevenDaysToDie.Objects.Bosses.TankBoss;
using ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss;
using ThirtySevenDaysToDie.Objects.Enemies;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Bullets
{
    /// <summary>
    /// Bullet of player. Bullet dies after its lifetime runs out or when it hits something.
    /// </summary>
    public class ProjectileA : GameObject
    {
        /// <summary>
        /// Damage passed to TakeDamage on every hit. It is public static and not const, so a change
        /// at runtime applies to every bullet at once.
        /// </summary>
        public static int DAMAGE = 1;
        /// <summary>
        /// Lifetime in milliseconds, compared against ctr_, which sums elapsed frame time. Like
        /// DAMAGE, it is shared by all bullets.
        /// </summary>
        public static int LIFE = 2000;
        private const int BOUNCED_COOLDOWN = 100;

        /// <summary>
        /// Read only by the boss checks. While false, shield contacts and contacts that deal no
        /// damage kill the bullet. While true, the spider-boss and mothership versions of those
        /// kills are skipped and the bullet keeps flying.
        /// </summary>
        private bool bounced_;
        /// <summary>
        /// Milliseconds lived since the last Initialize; reset to zero there.
        /// </summary>
        private int ctr_;
        /// <summary>
        /// Two visual variants built once in the constructor. Initialize attaches the one at index
        /// id, so id must be 0 or 1 or the array access throws.
        /// </summary>
        private GraphicsComponent[] gc_;

        /// <summary>
        /// Used only in Initialize, to turn the rotation into the launch velocity.
        /// </summary>
        private Matrix world_ = Matrix.Identity;

        private Color COLORED = new Color(255, 180, 180, 200);
        private Color COLOBLUE = new Color(180, 180, 255, 200);

        /// <summary>
        /// Tints for the death particles. The Vector3 Color constructor gives these full alpha,
        /// unlike the 200 alpha of the colors above.
        /// </summary>
        private Color expRed = new Color(new Vector3(1, 0.2f, 0.2f));
        private Color expBlue = new Color(new Vector3(0.2f, 0.2f, 1f));

        public ProjectileA()
            : base("BULLETPLAYER", BulletsResource.getInstance, 4)
        {
            
            // Any collision this physics component reports ends the bullet through OnCollision,
            // whatever its color.
            PhysicsComponent pc = new PhysicsComponent(10f, false, this);
            pc.FollowRotation = false;
            pc.OnCollision += new PhysicsComponent.MovementCompleteHandler(OnCollision);
            Components.Add(pc);

            // All four textures are loaded per instance, and each graphics component is given one
            // pair of them.
            Texture2D bullet1Texr = res_.LoadAsset(objectName_, "BULLET1R");
            Texture2D bullet1Texb = res_.LoadAsset(objectName_, "BULLET1B");
            Texture2D bullet2Texr = res_.LoadAsset(objectName_, "BULLET2R");
            Texture2D bullet2Texb = res_.LoadAsset(objectName_, "BULLET2B");
            gc_ = new GraphicsComponent[2];

            gc_[0] = new GraphicsComponent(objectName_, this, bullet1Texr, bullet1Texb);
            gc_[1] = new GraphicsComponent(objectName_, this, bullet2Texr, bullet2Texb);


            // cdata_ is sized for and filled with the whole pixel array of the first texture only.
            // For example, an 8x16 texture gives 128 entries.
            cdata_ = new Color[bullet1Texr.Width * bullet1Texr.Height];
            bullet1Texr.GetData(0, new Rectangle(0, 0, bullet1Texr.Width, bullet1Texr.Height), cdata_, 0, bullet1Texr.Width * bullet1Texr.Height);
            // Subscribed once here and not in Initialize, so re-initializing the same instance
            // does not stack duplicate death handlers.
            OnDeath += new DeathHandler(ProjectileA_OnDeath);
        }

        /// <summary>
        /// Prepares the bullet for one shot and can be called again on the same instance after it
        /// has died, because it resets ctr_ and isAlive_. id selects the graphics variant and must
        /// be a valid index into gc_.
        /// </summary>
        public void Initialize(ObjectColor color, Vector2 position, float rotation, int id)
        {
            id_ = id;
            position_ = position;
            rotation_ = rotation;
            ObjectColor = color;

            gc_[id_].SetTransform(position, rotation);
            gc_[id_].ObjectColor = color;
            // Both graphics components are built with objectName_, so removing by that name before
            // adding clears the variant a previous call attached.
            Components.Remove(objectName_);
            Components.Add(gc_[id_]);

            Components.PhysicsComponent.Position = position;
            Components.PhysicsComponent.Rotation = rotation;
            Components.PhysicsComponent.IsAccelerating = true;

            // The velocity is the offset (0,-16) rotated by rotation_; transforming Vector2.Zero
            // leaves only that translation. In XNA's row-vector convention, rotation 0 gives
            // (0,-16) and rotation π/2 gives (16,0), so speed is always 16 and only direction
            // changes.
            world_ = Matrix.CreateTranslation(new Vector3(0.0f, -16f, 0.0f)) * Matrix.CreateRotationZ(rotation_);
            Components.PhysicsComponent.LinearVelocity = Vector2.Transform(Vector2.Zero, world_);

            // Called after position, rotation, acceleration and velocity have been set on the
            // component.
            Components.PhysicsComponent.Initialize();

            ctr_ = 0;
            isAlive_ = true;
        }

        private void ProjectileA_OnDeath(GameObject me, GameObject source)
        {
            // A red bullet gets expRed; any other color, including none, gets expBlue. Two bursts
            // are added at the death position, at scale 1 and at scale 2.
            GameData.LEVEL.LevelData.ParticleSystems[8].AddParticles(position_,1f,ObjectColor == ObjectColor.red ? expRed : expBlue);
            GameData.LEVEL.LevelData.ParticleSystems[10].AddParticles(position_, 2f, ObjectColor == ObjectColor.red ? expRed : expBlue);
        }

        /// <summary>
        /// Raised by the physics component.
        /// </summary>
        private void OnCollision()
        {
            Kill();
        }

        /// <summary>
        /// Update
        /// Bullet flies in rotation direction until its lifetime runs out.
        /// </summary>
        public override void Update(GameTime time)
        {
            // Time is added until ctr_ reaches LIFE, and from then Kill is called every frame. At
            // about 16 ms per frame, 2000 takes 125 frames. ElapsedGameTime.Milliseconds is only
            // the millisecond part of the span, so a frame of one second or more adds less than
            // its length.
            if (ctr_ < LIFE)
                ctr_ += time.ElapsedGameTime.Milliseconds;
            else
                Kill();
            // The base update still runs on the frame Kill was called. The check after it stops
            // all hit tests once the bullet is no longer alive or is dying.
            base.Update(time);

            if (!isAlive_ || isDying) return;
            
            //color power dependencies    
 #region GameObjects
            if (GameData.LEVEL.LevelData.TankChicks != null)
            {
                // Center distance must be under the sum of both bounding-box widths. For example,
                // widths 24 and 8 give a hit within 32 units. Balls, Eyes, EliteEyes, Carriers,
                // Spawns, Zoomers, Blades and Elites use the same test, and each returns on the
                // first hit, so a bullet damages at most one object from them.
                foreach (GameObject obj in GameData.LEVEL.LevelData.TankChicks.GameObjects)
                {
                    // Indestructable objects are skipped entirely, so the bullet passes through
                    // them.
                    if (obj.Indestructable) continue;
                    // An object of any other color is ignored and the bullet flies on.
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                            Kill();
                            return;
                        }
                    }
                }
            }

       

            if (GameData.LEVEL.LevelData.Balls != null)
            {
                // Same test as the tank chicks, but no sound is played.
                foreach (GameObject obj in GameData.LEVEL.LevelData.Balls.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            Kill();
                            return;
                        }
                    }
                }
            }

            //UFO hit
            if (GameData.LEVEL.LevelData.UFOs != null)
            {
                // UFOs use a point-in-rectangle test. Matching color takes damage, color none
                // absorbs the bullet without damage, and any other color lets it pass. No return
                // follows Kill here, so the remaining lists are still checked this frame.
                foreach (GameObject obj in GameData.LEVEL.LevelData.UFOs.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.isAlive)
                    {
                        Rectangle b = obj.Components.PhysicsComponent.BoundingBox;
                        // The position is truncated to integers before Contains, so (10.9, 4.2) is
                        // tested as (10, 4).
                        if (b.Contains((int)position_.X, (int)position_.Y))
                        {
                            if (obj.ObjectColor == color_)
                            {
                                SoundsResource.Play(SoundsList.ENEMY_HIT, position_, 1f);
                                obj.TakeDamage(DAMAGE, this);
                                Kill();
                            }
                            else if (obj.ObjectColor == ObjectColor.none)
                            {
                                Kill();
                            }
                        }
                    }
                }
            }

            // Blobs use the same truncated point test as UFOs, but only matching colors count, and
            // a hit returns.
            if (GameData.LEVEL.LevelData.Blobs != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Blobs.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        Rectangle b = obj.Components.PhysicsComponent.BoundingBox;
                        if (b.Contains((int)position_.X, (int)position_.Y))
                        {
                            SoundsResource.Play(SoundsList.ENEMY_HIT, position_, 1f);
                            obj.TakeDamage(DAMAGE, this);
                            Kill();
                            return;
                        }
                    }
                }
            }

            // Same distance test as the tank chicks, without a sound.
            if (GameData.LEVEL.LevelData.Eyes != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Eyes.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            Kill();
                            return;
                        }
                    }
                }
            }


            // Same as Eyes, plus the tank-chick hit sound.
            if (GameData.LEVEL.LevelData.EliteEyes != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.EliteEyes.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                            Kill();
                            return;
                        }
                    }
                }
            }

            // Same distance test and sound as EliteEyes.
            if (GameData.LEVEL.LevelData.Carriers != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Carriers.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                            Kill();
                            return;
                        }
                    }
                }
            }

            // Same distance test, no sound.
            if (GameData.LEVEL.LevelData.Spawns != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Spawns.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            Kill();
                            return;
                        }
                    }
                }
            }

            // Same distance test, with the ENEMY_HIT sound.
            if (GameData.LEVEL.LevelData.Zoomers != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Zoomers.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            SoundsResource.Play(SoundsList.ENEMY_HIT, position_, 1f);
                            Kill();
                            return;
                        }
                    }
                }
            }

            // Same as Zoomers.
            if (GameData.LEVEL.LevelData.Blades != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Blades.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            SoundsResource.Play(SoundsList.ENEMY_HIT, position_, 1f);
                            Kill();
                            return;
                        }
                    }
                }
            }

            #region Pinchers
            // A pincher has two targets. Red bullets hit the Head within the head's own box width,
            // not a sum of widths. Blue bullets hit the Body within a fixed 50 units. The Head
            // test runs first, and the Body is checked only when it fails.
            if (GameData.LEVEL.LevelData.Pinchers != null)
            {
                foreach (Pincher obj in GameData.LEVEL.LevelData.Pinchers.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.isAlive)
                    {
                        if (obj.Head.isAlive && color_ == ObjectColor.red && Vector2.Distance(obj.Head.Components.PhysicsComponent.Position, position_) < obj.Head.Components.PhysicsComponent.BoundingBox.Width)
                        {
                            SoundsResource.Play(SoundsList.ENEMY_HIT, position_, 1f);
                            obj.Head.TakeDamage(DAMAGE, this);
                            Kill();
                            return;
                        }
                        else if (obj.Body.isAlive && color_ == ObjectColor.blue && Vector2.Distance(obj.Body.Components.PhysicsComponent.Position, position_) < 50)
                        {
                            SoundsResource.Play(SoundsList.ENEMY_HIT, position_, 1f);
                            obj.Body.TakeDamage(DAMAGE, this);
                            Kill();
                            return;
                        }
                    }
                }
            }
            #endregion
#endregion

            #region Bosses

            // Tank-boss rings scale with Size: between 80*Size and 180*Size the bullet tests the
            // outer parts, and at or inside 80*Size it reaches the core. With Size 1.5 the ring
            // spans 120 to 270 and the core reaches 120. Beyond 180*Size nothing happens.
            if (GameData.LEVEL.LevelData.TankBosses != null)
            {
                foreach (TankBoss obj in GameData.LEVEL.LevelData.TankBosses.GameObjects)
                {
                    if (obj.isAlive)
                    {
                        
                        float d = Vector2.Distance(position_, obj.Position);
                        if (d < 180f * obj.Size && d > 80f * obj.Size)
                        {
                            // Returns the touched part or null; with null, the bullet crosses the
                            // ring untouched.
                            GameObject k = obj.IntersectObjects(this);
                            if (k != null)
                            {
                                // Only a matching-color part with bounced_ false takes damage. Any
                                // other touched part plays the shield sound and still kills the
                                // bullet.
                                if (k.ObjectColor == color_ && !bounced_)
                                {
                                    k.TakeDamage(DAMAGE, this);
                                    SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                                    Kill();
                                    return;
                                }
                                else
                                {
                                    SoundsResource.Play(SoundsList.SHIELD_HIT, position_, 1f);
                                    Kill();
                                    return;
                                }
                            }

                        }
                        else if (d <= 80f * obj.Size)
                        {
                            // The boss body takes damage only when isModulesPresent is false and
                            // the boss is not dying; otherwise the bullet dies without dealing
                            // damage.
                            if (!obj.isModulesPresent() && !obj.isDying)
                            {
                                obj.TakeDamage(DAMAGE, this);
                                SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                                Kill();
                                return;
                            }
                            else 
                            {
                                // kill
                                SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                                Kill();
                                return;
                            }
                        }
                    }
                }
            }
            // Spider-boss rings are fixed at 80 and 230, whatever the boss size.
            if (GameData.LEVEL.LevelData.SpiderBoss != null)
            {
                foreach (SpiderBoss obj in GameData.LEVEL.LevelData.SpiderBoss.GameObjects)
                {
                    if (obj.isAlive)
                    {
                        float d = Vector2.Distance(position_, obj.Position);
                        if (d < 230f && d > 80f)
                        {
                            // While the shield lives, every bullet in the ring dies with the
                            // shield sound unless bounced_ is set.
                            if (obj.Shield.isAlive)
                            {
                                if (!bounced_)
                                {
                                    SoundsResource.Play(SoundsList.SHIELD_HIT, position_, 1f);
                                    Kill();
                                    return;
                                }
                            }
                            else
                            {
                                // With the shield down, only a part found by IntersectObjects
                                // takes damage; damage goes to that part rather than to the boss.
                                GameObject k = obj.IntersectObjects(this);
                                if (k != null)
                                {
                                    k.TakeDamage(DAMAGE, this);
                                    SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                                    Kill();
                                    return;
                                }
                            }

                        }
                        else if (d <= 80f)
                        {
                            // The core takes damage only in phase p3 while not dying. Otherwise
                            // the bullet dies silently, unless bounced_ is set.
                            if (obj.BossPhase == GameObjectPhase.p3 && !obj.isDying)
                            {
                                obj.TakeDamage(DAMAGE, this);
                                SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                                Kill();
                                return;
                            }
                            else 
                            {
                                if (!bounced_)
                                {
                                    Kill();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            // Mothership: while its shield lives, only the shield radius matters, and the boss
            // body and parts are not tested.
            if (GameData.LEVEL.LevelData.Mothership != null)
            {
                foreach (Mothership obj in GameData.LEVEL.LevelData.Mothership.GameObjects)
                {
                    if (obj.isAlive)
                    {
                        if (obj.Shield.isAlive)
                        {
                            // The radius is width times size divided by 1.9, slightly more than
                            // half the scaled width. For width 200 and size 1 it is about 105.3.
                            // No return follows Kill here.
                            if (Vector2.Distance(position_, obj.Shield.Position) < obj.Shield.Components.GraphicsComponent.BoundingBox.Width * obj.Shield.Components.GraphicsComponent.Size / 1.9f)
                            {
                                SoundsResource.Play(SoundsList.SHIELD_HIT, position_, 1f);
                                Kill();
                            }

                        }
                        else
                        {
                            
                            // With the shield down, everything is tested only within 250 units of
                            // the boss.
                            float d = Vector2.Distance(position_, obj.Position);
                            if (d < 250)
                            {
                                
                                // A touched part takes damage first, and the method returns.
                                GameObject k = obj.IntersectObjects(this);
                                if (k != null)
                                {
                                    k.TakeDamage(DAMAGE, this);
                                    SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                                    Kill();
                                    return;
                                }
                                else
                                {
                                    if (!bounced_)
                                    {
                                        // This overload returns a bool for parts of color none.
                                        // Those absorb the bullet without damage unless bounced_
                                        // is set.
                                        if (obj.IntersectObjects(this, ObjectColor.none))
                                        {
                                            Kill();
                                            SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                                            return;
                                        }
                                    }
                                }

                                // Reached only when no damaging part was hit. Inside 90 units in
                                // phase p3 the boss itself takes damage; in other phases the
                                // bullet flies on.
                                if (d < 90)
                                {
                                    if (obj.BossPhase == GameObjectPhase.p3)
                                    {
                                        // take damage and kill self
                                        obj.TakeDamage(DAMAGE, this);
                                        SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                                        Kill();
                                        return;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            #endregion

            #region Hazards

            // MegaBombs use a fixed 40-unit radius around obj.Position rather than the physics
            // position or box.
            if (GameData.LEVEL.LevelData.MegaBombs != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.MegaBombs.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(position_, obj.Position) < 40f)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                            Kill();
                            return;
                        }
                    }
                }
            }

            // Same 40-unit test as MegaBombs, with the ENEMY_HIT sound.
            if (GameData.LEVEL.LevelData.Webs != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Webs.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        if (Vector2.Distance(position_, obj.Position) < 40f)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            SoundsResource.Play(SoundsList.ENEMY_HIT, position_, 1f);
                            Kill();
                            return;
                        }
                    }
                }
            }

            #endregion


            // Same truncated point-in-rectangle test as Blobs, without a sound.
            if (GameData.LEVEL.LevelData.Torpedos != null)
            {
                foreach (Torpedo obj in GameData.LEVEL.LevelData.Torpedos.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.ObjectColor == color_ && obj.isAlive)
                    {
                        Rectangle b = obj.Components.PhysicsComponent.BoundingBox;
                        if (b.Contains((int)position_.X, (int)position_.Y))
                        {
                            obj.TakeDamage(DAMAGE, this);
                            Kill();
                            return;
                        }
                    }
                }
            }

            // Elites have no color check, so a bullet of any color damages them.
            if (GameData.LEVEL.LevelData.Elites != null)
            {
                foreach (Elite obj in GameData.LEVEL.LevelData.Elites.GameObjects)
                {
                    if (obj.Indestructable) continue;
                    if (obj.isAlive)
                    {
                        if (Vector2.Distance(obj.Components.PhysicsComponent.Position, position_) < obj.Components.PhysicsComponent.BoundingBox.Width + components_.PhysicsComponent.BoundingBox.Width)
                        {
                            obj.TakeDamage(DAMAGE, this);
                            SoundsResource.Play(SoundsList.EYE2_CARRIER_TANKCHICK_HIT, position_, 1f);
                            Kill();
                            return;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Draw
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            // Nothing is added here; drawing goes through the base class.
            base.Draw(batch);

        }
    }
}
