/*
 * Spins eight layered images about the screen center. Initialize stores the images and starting
 * angles, Update advances each angle by its rate times the frame's milliseconds, and Draw renders
 * all eight in the same 150-pixel square.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.UI
{
    public static class LoadingAnimation
    {
        /// <summary>
        /// Rates in radians per millisecond. Index 0 is zero and Update starts at 1, so the first
        /// image never turns.
        /// </summary>
        private static float[] dr_ = { 0f, 0.002f, 0.001f, -0.0005f, -0.005f, 0.0001f, -0.00012f, 0.0015f };
        private static float[] r_ = new float[8];
        private const int SIZE = 75;
        private static Texture2D[] images_;
        private static Rectangle rec_;

        public static void Initialize(Texture2D[] images)
        {
            images_ = images;
            r_[4] = 4.0f;
            r_[6] = -1.0f;
            r_[7] = 4.0f;
            rec_ = new Rectangle((int)GlobalData.ScreenCenter.X, (int)GlobalData.ScreenCenter.Y, 150, 150);
        }

        public static void Update(GameTime time)
        {
            for (int i = 1; i < 8; i++)
                r_[i] = (r_[i] + dr_[i] * time.ElapsedGameTime.Milliseconds) % (2f*(float)Math.PI);
        }

        public static void Draw(SpriteBatch batch)
        {
            for (int i = 0; i < 8; i++)
                batch.Draw(images_[i], rec_, null, Color.White, r_[i], new Vector2(images_[i].Width / 2, images_[i].Height / 2), SpriteEffects.None, 0f);
        }
    }
}
