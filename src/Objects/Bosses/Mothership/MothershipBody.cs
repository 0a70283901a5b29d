/*
 * A boss object built from a lights sprite, a body sprite and four gun objects that it creates,
 * moves and draws itself. The constructor loads the textures, starts the looping lights animation,
 * copies the body pixels into cdata_, builds the guns and subscribes to their death events.
 * Initialize must run next, because it places every part and resets hp and the live-gun count.
 * Each gun death lowers that count, and at zero the body flags itself ready to die and raises
 * OnRTD. While dying, Update spawns small explosions on a timer, and the body's own death event
 * adds one larger burst and a ring.
 */
using System;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Graphics;
        using ThirtySevenDaysToDie.Objects.Components;
        using Microsoft.Xna.Framework.Graphics;
        using Microsoft.Xna.Framework;
        using ThirtySevenDaysToDie.Objects.Effect_Objects;

        namespace ThirtySevenDaysToDie.Objects.Bosses.Mothership
        {
            public class MothershipBody:GameObject
            {
                /// <summary>
                /// Milliseconds between dying explosions. It is compared against expCtr_, which
                /// gains ElapsedGameTime milliseconds each frame.
                /// </summary>
                private const int EXPLOSIONCD = 100;
                private int expCtr_;

                public delegate void ReadyToDieHandler();
                /// <summary>
                /// Raised once, when gunCount_ reaches zero. It is invoked without a null check, so
                /// a handler must be attached before the last gun dies.
                /// </summary>
                public event ReadyToDieHandler OnRTD;
               
                private GraphicsComponent lights_;
                private GraphicsComponent body_;
                private MothershipGun1 msGun1_;
                private MothershipGun1 msGun2_;
                private MothershipGun2 msCanon1_;
                private MothershipGun2 msCanon2_;
                /// <summary>
                /// Fixed four slots. Update and Draw read every slot, so all four must be filled,
                /// as the constructor does.
                /// </summary>
                private GameObject[] guns_ = new GameObject[4];
                private int gunCount_;
                private bool readyToDie_;

                public GraphicsComponent Lights
                {
                    get { return lights_; }
                }

                public MothershipBody()
                    :base("MOTHERSHIP", Resources.BossesResource.getInstance, 2)
                {
                    deathCD_ = 1000;
                    hpMax_ = 20;

                    Texture2D lightsTexture  = res_.LoadAsset(objectName_, "MS_LIGHTS");
                    lights_ = new GraphicsComponent("MS_LIGHTS", this, lightsTexture, lightsTexture, new Vector2(57, 94));

                    Animation lightsAnim = new Animation(399, 188, 14, 0, 0, 10, 2);

                    lights_.AnimatingSprite.Animations.Add("anim", lightsAnim);
                    lights_.AnimatingSprite.StartAnimation();
                    
                    lights_.PositionOffset = new Vector2(0, -220);
                    this.Components.Add(lights_);

                    Texture2D body  = res_.LoadAsset(objectName_, "MS_BODY");
                    body_ = new GraphicsComponent("MS_BODY", this, body, body);
                    this.Components.Add(body_);

                    // One Color per pixel of the body's bounding box, read row by row from mip
                    // level 0. For example, a 300x200 box gives 60000 entries.
                    cdata_ = new Color[body_.BoundingBox.Width * body_.BoundingBox.Height];
                    body_.TextureCurrent.GetData(0, new Rectangle(0, 0, body_.BoundingBox.Width, body_.BoundingBox.Height), cdata_, 0, body_.BoundingBox.Width * body_.BoundingBox.Height);

                    msGun1_ = new MothershipGun1();
                    guns_[0] = msGun1_;
                    msGun2_ = new MothershipGun1();
                    guns_[1] = msGun2_;
                    msCanon1_ = new MothershipGun2();
                    // The two canons are tilted in opposite directions, -PI/4 here and +PI/4
                    // below, which is 45 degrees each way.
                    msCanon1_.Components.GraphicsComponent.Rotation_Offset = -(float)Math.PI / 4;
                    guns_[2] = msCanon1_;
                    msCanon2_ = new MothershipGun2();
                    msCanon2_.Components.GraphicsComponent.Rotation_Offset = (float)Math.PI / 4;
                    guns_[3] = msCanon2_;

                    // All four guns share one handler, so each gun death counts exactly once
                    // against gunCount_.
                    msGun1_.OnDeath+=new DeathHandler(guns_OnDeath);
                    msGun2_.OnDeath+=new DeathHandler(guns_OnDeath);
                    msCanon1_.OnDeath+=new DeathHandler(guns_OnDeath);
                    msCanon2_.OnDeath += new DeathHandler(guns_OnDeath);
                    OnDeath +=new DeathHandler(MothershipBody_OnDeath);
                }

                /// <summary>
                /// Guns go in mirrored pairs with one red and one blue each: the small guns at x =
                /// ±65, y = -184, and the canons at x = ±30, y = -240, relative to the shared
                /// position.
                /// </summary>
                public void Initialize(Vector2 position, Vector2 positionOffset)
                {
                    position_ = position;

                    lights_.SetTransform(position, 0);
                    // Only the body takes the caller's offset. The lights keep the -220 offset set
                    // in the constructor.
                    body_.PositionOffset = positionOffset;
                    body_.SetTransform(position, 0);

                    hp_ = hpMax_;
                    // Must equal the number of guns subscribed to guns_OnDeath, so that the fourth
                    // death brings the count to zero.
                    gunCount_ = 4;

                    msGun1_.Initialize(position, new Vector2(65, -184), ObjectColor.red);
                    msGun2_.Initialize(position, new Vector2(-65, -184), ObjectColor.blue);
                    msCanon1_.Initialize(position, new Vector2(-30, -240), ObjectColor.red);
                    msCanon2_.Initialize(position, new Vector2(30, -240), ObjectColor.blue);

                    isAlive_ = true;          
        
                }

                void MothershipBody_OnDeath(GameObject me, GameObject source)
                {
                    // The burst is placed at the top-left corner of the main graphics bounding
                    // box, not at its center like the dying explosions in Update.
                    Vector2 explosionPosition = new Vector2(components_.GraphicsComponent.BoundingBox.X, components_.GraphicsComponent.BoundingBox.Y);
                    GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(explosionPosition, 1.5f);
                    GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(explosionPosition, 1.5f);
                    GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(explosionPosition, 1.5f, Color.Yellow);
                    // AddObject can return null. In that case no ring is shown and the other
                    // effects still play.
                    ExplosionRing ring = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
                    if (ring != null)
                        ring.Initialize(1.5f, 0.075f, position_, Color.Green);
                }

                /// <summary>
                /// The count goes 4, 3, 2, 1, 0. Only the death that reaches zero sets readyToDie_
                /// and raises OnRTD.
                /// </summary>
                void guns_OnDeath(GameObject me, GameObject source)
                {
                    gunCount_--;
                    if (gunCount_ == 0)
                    {
                        readyToDie_ = true;
                        OnRTD();
                    }
                }

                public override void Delete()
                {
                    base.Delete();
                }

                public override void Update(GameTime time)
                {
                    // Only live guns are updated. After each gun's own Update it is snapped to the
                    // body's position and rotation, and its per-gun offset comes from Initialize.
                    foreach(GameObject g in guns_)
                    {
                        if(g.isAlive)
                        {
                            g.Update(time);
                            g.Position = position_;
                            g.Rotation = rotation_ + components_.GraphicsComponent.Rotation_Offset;
                        }
                    }

                    base.Update(time);

                    // The lights and body transforms are refreshed after base.Update, so they use
                    // position_ and rotation_ as they stand after it.
                    lights_.SetTransform(position_, rotation_);
                    lights_.Update(time);
                    body_.SetTransform(position_, rotation_);

                    if (dying_)
                    {
                        // The counter gains elapsed milliseconds until it reaches 100, then one
                        // explosion fires and the counter resets. With 16 ms frames, seven frames
                        // give 112, so the eighth frame explodes. The spot lies within -100..99 of
                        // the bounding-box center on each axis, since Random.Next excludes its
                        // upper bound.
                        if (expCtr_ >= EXPLOSIONCD)
                        {
                            Vector2 explosionPosition = new Vector2(components_.GraphicsComponent.BoundingBox.Center.X + GlobalData.RND.Next(-100, 100), components_.GraphicsComponent.BoundingBox.Center.Y + GlobalData.RND.Next(-100, 100));
                            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(explosionPosition, 1.0f);
                            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(explosionPosition, 1.0f);
                            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(explosionPosition, 1.0f);
                            expCtr_ = 0;
                        }
                        else
                        {
                            expCtr_ += time.ElapsedGameTime.Milliseconds;
                        }
                    }
                }

                public override void Draw(SpriteBatch batch)
                {
                    // Parts are drawn in this order: base object, then lights, then live guns.
                    base.Draw(batch);

                    lights_.Draw(batch);

                    foreach(GameObject g in guns_)
                    {
                        if (g.isAlive)
                        {
                            g.Draw(batch);
                        }
                    }
                }

                /// <summary>
                /// Returns the array itself, dead guns included, so callers must check isAlive as
                /// Update and Draw do.
                /// </summary>
                public GameObject[] Guns
                {
                    get { return guns_; }
                }

                public bool ReadyToDie
                {
                    get { return readyToDie_; }
                }
                
            }
        }
