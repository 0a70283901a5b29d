/*
 * An enemy that crawls along an AI path, then swells and bursts into BlobShots. Its AI component
 * runs without chasing the player, and when the path completes, phase p2 switches to the still
 * animation, stops rotation following and starts a conversion timer. During p2 each update tints
 * the sprite toward green and grows it. After CONVERSIONDELAY milliseconds it spawns up to
 * NUMBEROFBLOBS shots, kills itself and enters p3. Every update also calls KillPlayerOnContact
 * with a 40 radius, and Initialize resets all this state for reuse.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Objects.Effect_Objects;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    public class Blob : GameObject
    {
        const int CONVERSIONDELAY = 1000;

        /// <summary>
        /// Milliseconds spent in phase p2; it drives both the tint and when the burst happens.
        /// </summary>
        int ctr_;
        GraphicsComponent spawnGC_;
        /// <summary>
        /// Public and not reset by Initialize, so a value set from outside stays across reuse.
        /// </summary>
        public int NUMBEROFBLOBS = 10;

        public Blob()
            : base("BLOB", EnemiesResource.getInstance, 2)
        {
            SCORE = 30;
            hpMax_ = 1;
            Texture2D red = res_.LoadAsset(objectName_, "BLOBR");
            Texture2D blue = res_.LoadAsset(objectName_, "BLOBB");

            spawnGC_ = new GraphicsComponent(objectName_ + "_SPAWN", this, red, blue, new Vector2(100, 57));
            Animation spawnAnim = new Animation(100, 57, 1, 0, 0, 1, 1);
            spawnGC_.AnimatingSprite.Animations.Add("Anim", spawnAnim);
            spawnGC_.AnimatingSprite.CurrentAnimation = "Anim";
            spawnGC_.AnimatingSprite.StartAnimation();
            Components.Add(spawnGC_);


            GraphicsComponent g = new GraphicsComponent(objectName_, this, red, blue, new Vector2(100, 57));
            Animation anim = new Animation(500, 114, 9, 0, 0, 15, 2);
            Animation stay = new Animation(100, 57, 1, 100, 57, 1, 1);
            g.AnimatingSprite.Animations.Add("stay", stay);
            g.AnimatingSprite.Animations.Add("anim", anim);
            g.Rotation_Offset = (float)(Math.PI * 0.5);
            g.AnimatingSprite.StartAnimation();
            g.ObjectColor = ObjectColor.none;
            g.Size = 1.5f;
            Components.Add(g);

            //add a physics component to this thing
            PhysicsComponent p = new PhysicsComponent(50, false, this);
            p.MaxVelocity = 350;
            p.Acceleration_Factor = 100;
            p.AI = true;
            p.Collidable = false;
            Components.Add(p);

            //add an AI component for movement
            AIComponent<GameObject> aC = new AIComponent<GameObject>(60, this);
            aC.isChasingPlayer = false;
            aC.OnPathComplete += new AIComponent<GameObject>.PathTraceHandler(aC_OnPathComplete);
            Components.Add(aC);

            //attach a death listner
            OnDeath += new DeathHandler(Snake_OnDeath);
            OnDamage += new DamageHandler(Blob_OnDamage);
        }

        void Blob_OnDamage(Vector2 position)
        {
            BloodPop pop = GameData.LEVEL.LevelData.BloodPops.AddObject();
            if (pop != null)
            {
                pop.Initialize(position, this.ObjectColor);
                pop.Components.GraphicsComponent.Color = Color.Green;
            }
            // Unlike the death handler, the blood pop goes at the hit position passed in, while
            // the particles come from the blob's own position.
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, .75f, Color.Green);
        }

        public void Initialize(Vector2 position, ObjectColor color)
        {
            phase_ = GameObjectPhase.p1;
            color_ = color;
            position_ = position;
            this.Components.PhysicsComponent.Position = position;
            this.Components.PhysicsComponent.FollowRotation = true;
            this.Components.PhysicsComponent.Initialize();
            this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "anim";
            this.Components.GraphicsComponent.SetTransform(position, 0);
            this.Components.GraphicsComponent.ObjectColor = color;
            // Resets the size that the p2 swelling raises, overriding the 1.5 set in the
            // constructor.
            this.Components.GraphicsComponent.Size = 1f;
            this.Components.GraphicsComponent.Color = Color.White;
            hp_ = hpMax_;
            ctr_ = 0;
            isAlive_ = true;
            // The spawn effect is reset before base.Initialize and is then driven by SpawnEffect
            // at the start of each Update.
            ResetSpawnEffect(spawnGC_, color, position_, rotation_);
            base.Initialize();
        }

        void Snake_OnDeath(GameObject me, GameObject source)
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
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(position_, 3f, Color.White);

            SoundsResource.Play(SoundsList.SQUISHY_DEATH, position_);
        }

        public override void Delete()
        {
            base.Delete();
        }


        void aC_OnPathComplete()
        {
            phase_ = GameObjectPhase.p2;
            // Reached when the AI path ends; from here the blob sits still and the p2 branch of
            // Update takes over.
            this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "stay";
            components_.PhysicsComponent.FollowRotation = false;
        }

        public override void Update(GameTime time)
        {
            SpawnEffect(spawnGC_, position_, rotation_);
            KillPlayerOnContact(40);

            base.Update(time);

            if (phase_ == GameObjectPhase.p2)
            {
                // Red and blue fall as ctr_ rises while green stays full, so ctr_ = 500 gives
                // (0.5, 1, 0.5) and 1000 gives pure green.
                components_.GraphicsComponent.Color = new Color(new Vector3(1 - ctr_ / (float)CONVERSIONDELAY, 1f, 1 - ctr_ / (float)CONVERSIONDELAY));
                // The growth is per update, not per millisecond: 60 updates add 1.8, taking the
                // size from 1 to 2.8.
                components_.GraphicsComponent.Size += .03f;
                if (ctr_ < CONVERSIONDELAY)
                {
                    ctr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    for (int i = 0; i < NUMBEROFBLOBS; i++)
                    {
                        BlobShot blobshot = GameData.LEVEL.LevelData.BlobShots.AddObject();
                        // Stops early when the pool hands back no object, so fewer than
                        // NUMBEROFBLOBS shots may appear.
                        if (blobshot == null)
                            break;
                        else
                            blobshot.Initialize(position_, color_);
                    }
                    this.Kill();
                    // Moving to p3 keeps the burst from running again on later updates.
                    phase_ = GameObjectPhase.p3;
                }
            }

        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
