/*
 * A pooled animated explosion effect that plays its sprite animation and kills itself once the
 * animation stops. The base class holds the light intensity, radius and strength that its
 * properties expose; ExplosionA supplies the red and blue textures and registers the "Anim"
 * animation. Initialize sets the color, a random rotation and the size, and restarts the animation
 * from frame 0, so it must be called on each reuse.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    public class Explosion : GameObject
    {
        #region Explosion-Fields


        private Vector4 intensity_;

        /// <summary>
        /// Exposed through Radius; it starts at 0.1.
        /// </summary>
        private float rad_ = 0.1f;

        private float str_;

        /// <summary>
        /// Copied into the sprite's FrameCounter on every Initialize, so each reuse restarts with
        /// the value given to the constructor.
        /// </summary>
        private int frameCounter_;

        #endregion

        #region Explosion-Constructors


        public Explosion()
        {

        }

        public Explosion(string name,
                        int usedCount,
                        Vector4 intensity,
                        int frameCounter)
            : base(name, GEffectsResource.getInstance, usedCount)
        {
            intensity_ = intensity;
            frameCounter_ = frameCounter;
        }


        #endregion

        #region Explosion-Methods


        public void Initialize(Vector2 position, ObjectColor color, float size)
        {
            this.ObjectColor = color;
            // Red and blue replace the intensity; any other color keeps whatever was set before,
            // either the constructor's value or an earlier Initialize's.
            if (color == ObjectColor.red)
                intensity_ = new Vector4(0.7f, 0.5f, 0.5f, 0.0f);
            else if (color == ObjectColor.blue)
                intensity_ = new Vector4(0.5f, 0.5f, 0.7f, 0.0f);

            SetPosition(position);
            // A random angle from 0 to 2π, so repeated explosions don't look identical.
            rotation_ = GlobalFunctions.RandomBetween(0f, (float)(Math.PI * 2));
            // Frame number and animation are reset before StartAnimation, so a pooled explosion
            // plays from the start.
            components_.GraphicsComponent.AnimatingSprite.CurrentFrameNumber = 0;
            components_.GraphicsComponent.AnimatingSprite.FrameCounter = frameCounter_;
            components_.GraphicsComponent.AnimatingSprite.CurrentAnimation = "Anim";
            components_.GraphicsComponent.AnimatingSprite.StartAnimation();
            components_.GraphicsComponent.Size = size;
            components_.GraphicsComponent.SetTransform(position, rotation_);
            isAlive_ = true;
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

            // The explosion ends itself when its animation stops playing; this check is skipped
            // once it is dying.
            if (!components_.GraphicsComponent.AnimatingSprite.IsPlaying)
            {
                Kill();
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }

        #endregion

        #region Explosion-Properties


        /// <summary>
        /// Returns 0 when the explosion is not alive, so finished explosions add no strength.
        /// </summary>
        public float Strength
        {
            get
            {
                if(!isAlive_)
                    return 0;
                else
                    return str_;
            }
        }

        public Vector4 Intensity
        {
            get
            {
                return intensity_;
            }
        }

        public float Radius
        {
            get
            {
                return rad_;
            }
        }


        #endregion

    }

    public class ExplosionA : Explosion
    {

        /// <summary>
        /// Passes the resource name, a used count of 2, a neutral grey intensity that red or blue
        /// Initialize calls later replace, and a frame counter of 16.
        /// </summary>
        public ExplosionA()
            : base("SEXPLOSION", 2, new Vector4(0.5f, 0.5f, 0.5f, 0f), 16)
        {
            GraphicsComponent graphics = new GraphicsComponent(objectName_,
                                                                this,
                                                                res_.LoadAsset(objectName_,
                                                                                "SEXPLOSIONR"),
                                                                res_.LoadAsset(objectName_,
                                                                                "SEXPLOSIONB"),
                                                             new Vector2(32f, 32f));
            Animation anim = new Animation(512, 32, 16, 0, 0, 20, 1);
            graphics.AnimatingSprite.Animations.Add("Anim", anim);
            // Started here as well, but Initialize resets the frame and starts it again on each
            // use.
            graphics.AnimatingSprite.CurrentAnimation = "Anim";
            graphics.AnimatingSprite.StartAnimation();
            this.Components.Add(graphics);
        }
    }
}
