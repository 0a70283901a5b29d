/*
 * A one-shot blood splash effect. It plays a 10-frame animation at a random rotation, plays a
 * squish sound and kills itself once the animation stops. Initialize rewinds the sprite so a
 * pooled instance can be reused. Update checks dying_ after the base update so that Kill is not
 * repeated.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    public class BloodPop : GameObject
    {

        public BloodPop()
            : base("BLOODPOP", GEffectsResource.getInstance, 1)
        {
            Texture2D t = res_.LoadAsset(objectName_);
            GraphicsComponent gc = new GraphicsComponent(objectName_, this, t, t, new Vector2(256, 256));
            Animation anim = new Animation(1280, 512, 10, 0, 0, 10, 2);
            gc.AnimatingSprite.Animations.Add("Anim", anim);
            gc.AnimatingSprite.CurrentAnimation = "Anim";
            gc.AnimatingSprite.StartAnimation();
            components_.Add(gc);
        }

        public void Initialize(Vector2 position, ObjectColor color)
        {
            position_ = position;
            // The rotation is uniform in [0, 2π), so repeated splashes at one spot look different.
            rotation_ = (float)GlobalData.RND.NextDouble() * (float)Math.PI * 2;
            components_.GraphicsComponent.SetTransform(position, rotation_);
            // Frame and counter are reset before StartAnimation so the effect replays from its
            // first frame.
            components_.GraphicsComponent.AnimatingSprite.CurrentFrameNumber = 0;
            components_.GraphicsComponent.AnimatingSprite.FrameCounter = 10;
            components_.GraphicsComponent.AnimatingSprite.CurrentAnimation = "Anim";
            components_.GraphicsComponent.AnimatingSprite.StartAnimation();
            // The test reads the object's current ObjectColor property; the color argument is not
            // consulted here.
            if (ObjectColor == ObjectColor.blue)
            {
                components_.GraphicsComponent.Color = Color.Blue;
            }
            isAlive_ = true;
            SoundsResource.Play(SoundsList.SQUISHY_DEATH, position);
        }
        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (dying_)
                return;
            // The animation stopping is the only end condition, so the effect lasts exactly one
            // play of its frames.
            if (components_.GraphicsComponent.AnimatingSprite.IsPlaying == false)
                Kill();
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
