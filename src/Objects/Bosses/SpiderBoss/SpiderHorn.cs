/*
 * Boss attachment that waits out a start delay, then repeatedly launches torpedoes from a
 * level-wide pool, and bursts into colored particles when destroyed. The constructor builds the
 * sprite and copies its pixels once. Initialize must run each time the horn is placed, to set its
 * color, position, rotation and delay and to restore full health before Update runs. Update spends
 * the start delay first, then adds elapsed milliseconds to a cooldown and fires once that reaches
 * MISSILEDELAY. The color given to Initialize sets both the torpedo heading and the death tint.
 */
using System;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Resources;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Bullets;

namespace ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss
{
    public class SpiderHorn : GameObject
    {
        /// <summary>
        /// Milliseconds left before the cooldown starts counting; it can drop below zero on the
        /// frame it runs out.
        /// </summary>
        int startDelay_ = 0;
        /// <summary>
        /// Milliseconds gathered toward the next launch; it is set back to zero on each launch, so
        /// any overshoot is dropped.
        /// </summary>
        int cd_ = 0;
        /// <summary>
        /// These values are copied onto each launched torpedo; the two delays are in milliseconds,
        /// the same unit Update counts in.
        /// </summary>
        public int TORPEDO_DAMAGE = 10;
        public int TORPEDO_ACTIVATIONDELAY = 500;
        public int MISSILEDELAY = 2500;

        public SpiderHorn()
            : base("SPIDERBOSS", BossesResource.getInstance, 2)
        {
            hpMax_ = 40;
            GraphicsComponent comp = new GraphicsComponent(objectName_, this,
                BossesResource.getInstance.LoadAsset(objectName_, "SB_HORNR"),
                BossesResource.getInstance.LoadAsset(objectName_, "SB_HORNL"));

            // Per-pixel copy of the current texture, sized to the bounding box; the array length
            // must match the element count passed to GetData.
            cdata_ = new Color[comp.BoundingBox.Width * comp.BoundingBox.Height];
            comp.TextureCurrent.GetData<Color>(0, new Rectangle(0, 0, comp.BoundingBox.Width, comp.BoundingBox.Height), cdata_, 0, comp.BoundingBox.Width * comp.BoundingBox.Height);
            
            components_.Add(comp);

            OnDeath += new DeathHandler(SpiderHorn_OnDeath);
        }

        public void Initialize(ObjectColor color, Vector2 position, float rotation, int startDelay)
        {
            startDelay_ = startDelay;
            color_ = color;
            position_ = position;
            rotation_ = rotation;
            components_.GraphicsComponent.SetTransform(position, rotation);
            components_.GraphicsComponent.ObjectColor = color;
            // Health is restored on every Initialize, so a reused horn starts again at the full
            // 40.
            hp_ = hpMax_;
            isAlive_ = true;
            base.Initialize();
        }

        void SpiderHorn_OnDeath(GameObject me, GameObject source)
        {
            // Death effects are anchored at the bounding box's top-left corner rather than at
            // position_.
            Vector2 pos = new Vector2(components_.GraphicsComponent.BoundingBox.X, components_.GraphicsComponent.BoundingBox.Y);
            SoundsResource.Play(SoundsList.MECHANICAL_DEATH, pos, 1);
            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(pos, 0.7f);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(pos, 0.7f);
            // This burst is tinted red for red horns and blue for any other color.
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(pos, .75f, ObjectColor == ObjectColor.red ? (Color?)Color.Red : (Color?)Color.Blue);
            GameData.LEVEL.LevelData.ParticleSystems[11].AddParticles(pos, 3);
        }


        #region public methods
        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (startDelay_ > 0)
            {
                // The frame on which the delay runs out still returns here, so the cooldown only
                // begins counting on the next update.
                startDelay_-=time.ElapsedGameTime.Milliseconds;
                return;
            }
            else
            {
                // Example with 16 ms frames: cd_ climbs 0, 16, …, 2496, 2512; the update after it
                // reaches 2512 fires and resets it to 0.
                if (cd_ < MISSILEDELAY)
                {
                    cd_ += time.ElapsedGameTime.Milliseconds;
                    return;
                }
                else
                {
                    cd_ = 0;
                    // The pool can return null; then no torpedo appears, but the launch sound
                    // below still plays.
                    Torpedo torp = GameData.LEVEL.LevelData.Torpedos.AddObject();
                    SoundsResource.Play(SoundsList.MISSLES_LAUNCH, position_, 1);
                    if (torp != null)
                    {
                        // The spawn point is the horn's position plus the sprite's offset; red
                        // horns aim at +π/4 radians, all others at −π/4.
                        torp.Initialize(color_, position_ + components_.GraphicsComponent.PositionOffset, color_ == ObjectColor.red ? (float)Math.PI/4 : -(float)Math.PI / 4);
                        torp.DAMAGE = TORPEDO_DAMAGE;
                        torp.ACTIVATION = TORPEDO_ACTIVATIONDELAY;
                    }
                }
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
        #endregion
    }
}
