/*
 * A boss shield that draws a shield sprite and, at random moments, flashes a lightning animation
 * over it with a sound. Update rolls a chance each time to start the lightning, and clears the
 * lightningPlaying_ flag once that animation stops. While the flag is set, Draw places each
 * lightning frame at a random size, offset and angle inside the shield. Initialize must be called
 * before use to place both sprites and restore full health.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss
{
    public class Shield : GameObject
    {
        /// <summary>
        /// Base chance per update, scaled in Update by the square of the shield sprite's size. With
        /// the size of 1.2 set below, the roll is 0.01 × 1.44 = 0.0144.
        /// </summary>
        const float LIGHTNINGCHANCE = .01f;
        /// <summary>
        /// Switches Update between advancing the lightning animation and rolling for a new strike,
        /// and gates the lightning drawing.
        /// </summary>
        bool lightningPlaying_ = false;
        GraphicsComponent lightning_;

        public Shield()
            : base("SHIELD", GEffectsResource.getInstance, 1)
        {
            hpMax_ = 30;
            color_ = ObjectColor.none;
            Texture2D t = res_.LoadAsset("LIGHTNING", null);
            lightning_ = new GraphicsComponent("LIGHTNING", this, t, t, new Vector2(229, 238));
            Animation anim = new Animation(1374, 238, 6, 0, 0, 10, 1);
            lightning_.AnimatingSprite.Animations.Add("anim", anim);
            lightning_.AnimatingSprite.StartAnimation();
            lightning_.AnimatingSprite.FrameCounter = 6;
            Components.Add(lightning_);

            Texture2D t2 = res_.LoadAsset(objectName_, null);
            GraphicsComponent g = new GraphicsComponent(objectName_, this, t2, t2, new Vector2(322, 322));
            Animation e = new Animation(322, 322, 1, 322, 0, 5, 1);
            Animation a = new Animation(322, 322, 1, 0, 0, 5, 1);
            g.AnimatingSprite.FrameCounter = 1;
            g.AnimatingSprite.Animations.Add("healthy", e);
            g.AnimatingSprite.Animations.Add("damaged", a);
            g.AnimatingSprite.CurrentAnimation = "healthy";
            g.AnimatingSprite.StartAnimation();
            g.ObjectColor = ObjectColor.none;
            g.Size = 1.2f;
            Components.Add(g);
        }

        public void Initialize(Vector2 position)
        {
            position_ = position;
            lightning_.SetTransform(position, 0f);
            this.Components.GraphicsComponent.SetTransform(position, 0);
            hp_ = hpMax_;
            isAlive_ = true;
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Release()
        {
            // The lightning texture is loaded apart from the object's own asset, so it is released
            // by name before the base release.
            res_.ReleaseObject("LIGHTNING", 1);
            base.Release();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (lightningPlaying_)
            {
                lightning_.Update(time);
                // Once the animation stops playing, the flag drops and the next update resumes
                // rolling for a new strike.
                if (!lightning_.AnimatingSprite.IsPlaying)
                {
                    lightningPlaying_ = false;
                }
            }
            else
            {
                if ((float)GlobalData.RND.NextDouble() < LIGHTNINGCHANCE * components_.GraphicsComponent.Size * components_.GraphicsComponent.Size)
                {
                    lightningPlaying_ = true;
                    lightning_.AnimatingSprite.StartAnimation();
                    SoundsResource.Play(SoundsList.LIGHTNING_IN_SHIELDS, position_);
                }
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);

            if (lightningPlaying_)
            {
                Rectangle r = components_.GraphicsComponent.BoundingBox;
                float size = components_.GraphicsComponent.Size;
                // Re-randomised on every draw, so each frame of a strike gets a size from 0.5 to
                // 1.0 and an offset within half the scaled shield box less the bolt's width. It
                // also gets a rotation anywhere on the full circle, which gives the flicker.
                lightning_.Size  = (float)GlobalData.RND.NextDouble()*.5f+.5f;
                Rectangle r2 = lightning_.BoundingBox;
                lightning_.PositionOffset = new Vector2((float)GlobalData.RND.NextDouble() * (r.Width*size / 2 - r2.Width), (float)GlobalData.RND.NextDouble() * (r.Height*size / 2 - r2.Height));
                lightning_.SetTransform(position_, (float)GlobalData.RND.NextDouble() * MathHelper.Pi * 2);
                lightning_.Draw(batch);
            }
        }
    }
}
