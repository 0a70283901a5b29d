/*
 * Draws a game object's sprite in one of two textures, red or blue, either through an
 * AnimatingSprite or as a single scaled and rotated texture. Owners place it with one of the
 * SetTransform overloads, which turn a position plus positionOffset_ into the bounding box's X and
 * Y; the static path draws that point as the sprite's centre. Update advances the animation and
 * times a 200 ms damage flash started by Damage, and Draw renders whichever texture ObjectColor
 * last chose. The static path relies on halfSpriteSize_, bbSized_ and bbBounding_, which the
 * private SpriteCur setter and Size keep in step with the current texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Objects.Components
{
    public class GraphicsComponent : Component
    {
        private const int FLASHDURATION = 200;

        Texture2D spriteR_;
        Texture2D spriteB_;
        Texture2D spriteCur_;
        Vector2 spriteSize_;

        AnimatingSprite aSprite_;
        Animation anim_;

        float rotation_;
        float rotationOffset_;
        Vector2 halfSpriteSize_;
        Color color_ = Color.White;
        Rectangle boundingBox_ = new Rectangle();
        Rectangle bbSized_ =  new Rectangle();
        Rectangle bbBounding_ = new Rectangle();
        Vector2 positionOffset_ = Vector2.Zero;
        bool isRotating_ = true;
        float size_ = 1.0f;
        BlendState BlendState_ = BlendState.AlphaBlend;
        float zIndex_;
        int ctr_ = 0;
        DrawState drawState = DrawState.normal;

        /// <summary>
        /// Animated variant: the bounding box takes the given frame size, and spriteCur_ is
        /// assigned directly. As a result, halfSpriteSize_, bbSized_ and bbBounding_ stay
        /// zero-sized; only the static draw path uses them.
        /// </summary>
        public GraphicsComponent(string name, GameObject gameObject, Texture2D spriteR, Texture2D spriteB, Vector2 aSpriteSize)
            : base(name, gameObject)
        {
            spriteSize_ = aSpriteSize;
            spriteR_ = spriteR;
            spriteB_ = spriteB;
            spriteCur_ = spriteR_;
            aSprite_ = new AnimatingSprite(spriteR_);
            
            //size without rotation changes
            boundingBox_ = new Rectangle(0, 0, (int)aSpriteSize.X, (int)aSpriteSize.Y);
        }

        /// <summary>
        /// Static variant: SpriteCur sets the draw rectangles from the red texture, and the
        /// bounding box matches that texture's full size.
        /// </summary>
        public GraphicsComponent(string name, GameObject gameObject, Texture2D spriteR, Texture2D spriteB)
            : base(name, gameObject)
        {
            spriteR_ = spriteR;
            spriteB_ = spriteB;
            SpriteCur = spriteR_;

            boundingBox_ = new Rectangle(0, 0, spriteCur_.Width, spriteCur_.Height);
        }

        /// <summary>
        /// A sprite with a "damaged" clip switches to it; anything else just enters the plain
        /// damaged state. Calling this again restarts the 200 ms timer.
        /// </summary>
        public void Damage()
        {
            if (AnimatingSprite != null)
            {
                if (AnimatingSprite.Animations.ContainsKey("damaged"))
                {
                    AnimatingSprite.CurrentAnimation = "damaged";
                    drawState = DrawState.damagedCustom;
                }
                else
                {
                    drawState = DrawState.damaged;
                }
            }
            else
            {
                drawState = DrawState.damaged;
            }
            ctr_ = 0;
        }

        //for sprites without animation
        public void SetTransform(Vector2 position, float rotation)
        {
            //setup transforms
            if (isRotating_)
            {
                rotation_ = rotation;
            }
            // The offset is rotated by the passed rotation even when isRotating_ keeps rotation_
            // fixed. For example, an offset of (0,50) at rotation π/2 becomes (−50,0). Coordinates
            // are truncated to int.
            position += Vector2.Transform(positionOffset_, Matrix.CreateRotationZ(rotation));
            boundingBox_.X = (int)position.X;
            boundingBox_.Y = (int)position.Y;

            //for animatingsprite
            if (aSprite_ != null)
            {
                aSprite_.SetBoundingBox(boundingBox_, size_);
            }
        }

        //for drawing direct to line
        public void SetTransform(Vector2 point1, Vector2 point2, int width)
        {
            // Stretches the sprite along the segment: the height is the distance, and the rotation
            // turns +Y toward the direction from point1 to point2. For (0,0) to (100,0), the
            // rotation is −π/2, the offset (0,50) rotates to (50,0), and the box sits at the
            // midpoint (50,0). positionOffset_ is overwritten and kept for later calls.
            boundingBox_.Width = width;

            float height = System.Math.Abs(Vector2.Distance(point1, point2));
            boundingBox_.Height = (int)height;
            Vector2 toTarget = point1 - point2;
            rotation_ = (float)System.Math.Atan2(toTarget.X, -toTarget.Y);

            positionOffset_ = new Vector2(0.0f, height / 2);
            Vector2 position = point1 + Vector2.Transform(positionOffset_, Matrix.CreateRotationZ(rotation_));

            boundingBox_.X = (int)position.X;
            boundingBox_.Y = (int)position.Y;

            //for animatingsprite
            if (aSprite_ != null)
            {
                aSprite_.SetBoundingBox(boundingBox_, size_);
            }
        }

        public override void Update(GameTime time)
        {
            if (Enabled == false)
                return;

            //for sprites with animation
            if (aSprite_ != null)
            {
                // The position is pushed into the animation every frame, so SetTransform calls
                // made between frames take effect here.
                aSprite_.SetBoundingBox(boundingBox_, size_);
                aSprite_.Update(time);
            }

            //damage flash
            if (drawState != DrawState.normal)
            {
                if (ctr_ < FLASHDURATION)
                {
                    ctr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    // ctr_ has passed 200 ms. Only the custom case changes animation, back to the
                    // clip named "healthy".
                    if (drawState == DrawState.damagedCustom)
                    {
                        AnimatingSprite.CurrentAnimation = "healthy";
                    }
                    ctr_ = 0;
                    drawState = DrawState.normal;
                }
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            if (Enabled == false)
                return;

            //animating or not?
            if (aSprite_ != null)
            {
                // The texture is reassigned every frame, so an ObjectColor change also reaches
                // animated sprites. The rotation is wrapped with % 2π.
                aSprite_.Texture = spriteCur_;
                aSprite_.Draw(batch, (rotation_ + rotationOffset_) % MathHelper.TwoPi);
            }
            else
            {
                // Static path: the destination is bbSized_ placed at the box's X and Y, and the
                // source is the whole texture. The origin halfSpriteSize_ is in texture pixels, so
                // the sprite is centred on that point and scales about it.
                bbSized_.X = boundingBox_.X;
                bbSized_.Y = boundingBox_.Y;

                batch.Draw(spriteCur_, bbSized_, bbBounding_,
                    color_, rotation_ + rotationOffset_, halfSpriteSize_, SpriteEffects.None, zIndex_);
            }
        }

        public override void Dispose()
        {

        }

        //getters n setters
        /// <summary>
        /// Changes the image to either red or blue
        /// </summary>
        public ObjectColor ObjectColor
        {
            // Values other than red and blue leave the texture unchanged.
            set
            {
                if (value == ObjectColor.red)
                {
                    SpriteCur = spriteR_;
                }
                else if (value == ObjectColor.blue)
                {
                    SpriteCur = spriteB_;
                }
            }
        }

        public Animation Animation
        {
            get { return anim_; }
            set { anim_ = value; }
        }

        public AnimatingSprite AnimatingSprite
        {
            get { return aSprite_; }
            set { aSprite_ = value; }
        }

        public float Rotation_Offset
        {
            get { return rotationOffset_; }
            set { rotationOffset_ = value; }
        }

        /// <summary>
        /// Returns the larger side: of the animation's bounding box when animated, otherwise of the
        /// red texture. For example, 178×64 gives 178.
        /// </summary>
        public int SideLength
        {
            get
            {
                if (aSprite_ != null)
                {
                    if (aSprite_.BoundingBox.Width <= aSprite_.BoundingBox.Height)
                    {
                        return aSprite_.BoundingBox.Height;
                    }
                    return aSprite_.BoundingBox.Width;
                }

                if (spriteR_.Width <= spriteR_.Height)
                {
                    return spriteR_.Height;
                }
                return spriteR_.Width;
            }
        }

        public bool isRotating
        {
            get { return isRotating_; }
            set { isRotating_ = value; }
        }

        public Vector2 PositionOffset
        {
            get { return positionOffset_; }
            set { positionOffset_ = value; }
        }

        public Rectangle BoundingBox
        {
            get { return boundingBox_; }
        }

        public Vector2 Position
        {
            get { return new Vector2(boundingBox_.X, boundingBox_.Y); }
            set { boundingBox_ = new Rectangle((int)value.X, (int)value.Y, boundingBox_.Width, boundingBox_.Height); }
        }

        public Texture2D TextureCurrent
        {
            get { return spriteCur_; }
        }

        /// <summary>
        /// Recomputes the static draw data for the new texture. A 33×20 texture at size 1.5 gives
        /// an origin of (16,10) by integer division and a 49×30 destination.
        /// </summary>
        private Texture2D SpriteCur
        {
            set
            {
                spriteCur_ = value;

                halfSpriteSize_ = new Vector2(spriteCur_.Width / 2, spriteCur_.Height / 2);

                bbSized_.Width = (int)(spriteCur_.Width * size_);
                bbSized_.Height = (int)(spriteCur_.Height * size_);

                bbBounding_.Width = spriteCur_.Width;
                bbBounding_.Height = spriteCur_.Height;
            }
        }

        public Texture2D SpriteR
        {
            get { return spriteR_; }
        }

        public Texture2D SpriteB
        {
            get { return spriteB_; }
        }

        //with offset
        public float Rotation
        {
            get { return rotation_ + rotationOffset_; }
        }

        public float Size
        {
            get { return size_; }
            // Animated sprites get the new scale through SetBoundingBox; static ones resize
            // bbSized_ from the current texture.
            set
            {
                size_ = value;

                if (aSprite_ != null)
                {
                    aSprite_.SetBoundingBox(boundingBox_, size_);
                }
                else
                {
                    bbSized_.Width = (int)(spriteCur_.Width * size_);
                    bbSized_.Height = (int)(spriteCur_.Height * size_);
                }
            }
        }

        public Color Color
        {
            get { return color_; }
            set 
            { 
                // Mirrored into the animation so both draw paths use the same tint.
                color_ = value;
                if (aSprite_ != null)
                {
                    aSprite_.color = value;
                }
            }
        }

        public BlendState BlendState
        {
            get { return BlendState_; }
            set { BlendState_ = value; }
        }

        public float ZIndex
        {
            get { return zIndex_;}
            set { zIndex_ = value; }
        }

        public DrawState DrawState
        {
            get { return drawState;}
        }
    }
}
