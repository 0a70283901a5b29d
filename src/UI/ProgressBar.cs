/*
 * Draws a filled bar whose coloured part grows step by step toward the ratio of current to the
 * range. It shifts from cyan toward yellow as it grows. Draw opens and closes its own sprite
 * batch.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using Highscores2;

namespace ThirtySevenDaysToDie.UI
{
    public class ProgressBar
    {
        private const float GROW_SPEED = 0.0001f;
        private float currentGrowth_ = 0;
        private float maxGrowth_ = 0;

        private Rectangle recFull_;
        private Rectangle recCur_;

        private int min_;
        private int max_;
        private int current_;

        private Texture2D pixel_;

        public ProgressBar(Rectangle rectangle, int min, int max, int current)
        {
            recFull_ = rectangle;
            min_ = min;
            max_ = max;
            current_ = current;

            if (current > min)
            {
                // The ratio is current divided by (max - min), without subtracting min. For
                // example, min 0, max 200 and current 50 gives 0.25.
                maxGrowth_ = (float)current / (float)(max - min);
                recCur_ = new Rectangle(recFull_.X, recFull_.Y, Math.Max((int)(GROW_SPEED * recFull_.Width), 1), recFull_.Height);
            }
            pixel_ = ParticlesResource.getInstance.LoadPixel();
        }

        public void Update(GameTime time)
        {
            // If current equals min, nothing grows and Draw shows only the grey background.
            if (current_ == min_)
            {
                return;
            }
            if (currentGrowth_ < maxGrowth_)
            {
                // The bar grows by 0.0001 per call regardless of elapsed time, so reaching 0.25
                // takes 2500 calls. It can pass the target by up to one step.
                currentGrowth_ += GROW_SPEED;
            }
            recCur_.Width = Math.Max((int)(currentGrowth_ * recFull_.Width), 1);
        }

        public void Draw(SpriteBatch batch)
        {
            // Begin and End are called here, so this must not run inside an already open batch.
            batch.Begin();
            batch.Draw(pixel_, recFull_, Color.DarkGray);
            if (current_ > min_)
            {
                // Red rises and blue falls with growth: 0 gives (0,255,255) and 1 gives
                // (255,255,0).
                batch.Draw(pixel_, recCur_, new Color((byte)(currentGrowth_ * 255), 255, (byte)((1 - currentGrowth_) * 255)));
            }
            batch.End();
        }
    }
}
