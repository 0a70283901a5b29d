using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Graphics
{
    /// <summary>
    /// Plays one of its named animations over a sprite sheet and draws the current frame into its
    /// bounding box, centred on the box's position. FrameCounter, when above zero, is how many
    /// frame steps a started animation plays before it stops on its last frame; zero loops.
    /// </summary>
    public class AnimatingSprite
    {
        private Dictionary<string, Animation> animations_ = new Dictionary<string, Animation>();
        private string currentAnimation_;
        private Texture2D texture_;
        private Rectangle boundingBox_;
        private bool isPlaying_;
        private int frameCounter_;
        private int framesPlayed_;

        public Color color = Color.White;

        public AnimatingSprite(Texture2D texture)
        {
            texture_ = texture;
        }

        /// <summary>
        /// Restarts the current animation from its first frame.
        /// </summary>
        public void StartAnimation()
        {
            Current.Reset();
            framesPlayed_ = 0;
            isPlaying_ = true;
        }

        public void Update(GameTime time)
        {
            if (!isPlaying_)
                return;

            Animation animation = Current;
            int frame = animation.CurrentFrameNumber;
            animation.Update(time);
            if (frameCounter_ > 0 && animation.CurrentFrameNumber != frame)
            {
                framesPlayed_++;
                if (framesPlayed_ >= frameCounter_)
                {
                    animation.CurrentFrameNumber = frame;
                    isPlaying_ = false;
                }
            }
        }

        public void Draw(SpriteBatch batch, float rotation)
        {
            Rectangle frame = Current.CurrentFrame;
            batch.Draw(texture_, boundingBox_, frame, color, rotation, new Vector2(frame.Width / 2, frame.Height / 2), SpriteEffects.None, 0f);
        }

        /// <summary>
        /// The box keeps the position and takes the size scaled by size.
        /// </summary>
        public void SetBoundingBox(Rectangle box, float size)
        {
            boundingBox_ = new Rectangle(box.X, box.Y, (int)(box.Width * size), (int)(box.Height * size));
        }

        /// <summary>
        /// Until one is chosen, the first animation added is the current one.
        /// </summary>
        private Animation Current
        {
            get
            {
                if (currentAnimation_ == null)
                {
                    foreach (string name in animations_.Keys)
                    {
                        currentAnimation_ = name;
                        break;
                    }
                }
                return animations_[currentAnimation_];
            }
        }

        public Dictionary<string, Animation> Animations
        {
            get { return animations_; }
        }

        public string CurrentAnimation
        {
            get { return currentAnimation_; }
            set { currentAnimation_ = value; }
        }

        public int CurrentFrameNumber
        {
            get { return Current.CurrentFrameNumber; }
            set { Current.CurrentFrameNumber = value; }
        }

        public int FrameCounter
        {
            get { return frameCounter_; }
            set { frameCounter_ = value; }
        }

        public bool IsPlaying
        {
            get { return isPlaying_; }
        }

        public Rectangle BoundingBox
        {
            get { return boundingBox_; }
            set { boundingBox_ = value; }
        }

        public Texture2D Texture
        {
            get { return texture_; }
            set { texture_ = value; }
        }
    }
}
