/*
 * Draws an arrow sprite at a fixed point, at half its texture size, tinted dark red and turned by
 * a set angle. Update runs a counter that climbs to a limit and then falls back to zero, over and
 * over.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Menus
{
    public class Arrow
    {
        #region Constants
        /// <summary>
        /// Upper bound, in milliseconds, that ctr_ climbs to before the counting turns around.
        /// </summary>
        private const int FLASHDELAY = 3000;
        #endregion

        #region Fields
        private Texture2D arrow_;

        private Vector2 position_;
        private int ctr_ = 0;

        private bool fade_ = false;

        private float rotation_;

        #endregion

        #region Constructor
        public Arrow(float rotation,Vector2 position)
        {
            arrow_ = GlobalData.ContentManager.Load<Texture2D>("UI/Arrow");
            position_ = position;
            rotation_ = rotation;
        }
        #endregion

        #region Methods


        /// <summary>
        /// ctr_ rises by each frame's elapsed milliseconds until it reaches FLASHDELAY, then fade_
        /// flips and it falls until it reaches zero. It can overshoot: at 2990 with a 16 ms frame
        /// it becomes 3006 before the flip.
        /// </summary>
        public void Update(GameTime time)
        {
            if (!fade_)
            {
                if( ctr_ < FLASHDELAY)
                    ctr_ += time.ElapsedGameTime.Milliseconds;
                else
                {
                    fade_ = true;
                }
            }
            else
            {
                if(ctr_ > 0)
                    ctr_ -= time.ElapsedGameTime.Milliseconds;
                else
                {
                    fade_ = false;
                }
            }
        }

        public void Draw(SpriteBatch batch)
        {
            // The destination rectangle is half the texture's size. The origin is the texture's
            // centre in source pixels, so the sprite turns about its centre and position_ marks
            // that centre.
            batch.Draw(arrow_, new Rectangle((int)position_.X, (int)position_.Y, arrow_.Width / 2, arrow_.Height / 2),null,Color.DarkRed, rotation_ , new Vector2(arrow_.Width / 2, arrow_.Height / 2), SpriteEffects.None, 0.5f);
        }
        #endregion
    }
}
