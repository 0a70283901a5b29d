/*
 * Static full-screen fade overlay shared by all screens, driven by a millisecond counter ctr_ that
 * runs between 0 and TIMER. Callers pick a mode through Fade, and Update then moves the counter
 * once per frame: lighten counts it down until the mode becomes clear, and darken counts it up
 * until the mode becomes black. Draw paints the screen with black at opacity ctr_/TIMER, fully
 * opaque for black and not at all for clear. Initialize must run before Draw, because Draw needs
 * the texture it loads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.UI;

namespace ThirtySevenDaysToDie
{
    /// <summary>
    /// Handles the fading effect for screens 
    /// </summary>
    public static class Fader
    {
        public enum FadeType { clear, darken, lighten, black }

        // Members
        private static int ctr_ = 1000;
        private const int TIMER = 1000;
        /// <summary>
        /// Stretched over the whole screen rectangle in Draw and tinted black with the current
        /// alpha.
        /// </summary>
        private static Texture2D tex_;
        public static bool fading_ = false;
        /// <summary>
        /// The clear mode is never handled in either switch, so it leaves the counter still and
        /// draws nothing.
        /// </summary>
        private static FadeType type_ = FadeType.black;

        /// <summary>
        /// Sets the texture
        /// </summary>
        public static void Initialize()
        {
            tex_ = ParticlesResource.getInstance.LoadPixel();
        }
        /// <summary>
        /// Updates the fade settings for a screen
        /// </summary>
        /// <param name="time"></param>
        public static void Update(GameTime time)
        {
            switch (type_)
            {
                // Lighten (Screen appears)
                case FadeType.lighten:
                    // The counter can drop below 0 for one frame, for example from 10 minus a 16
                    // ms frame to -6; the next Update clamps it to 0 and switches to clear.
                    if (ctr_ > 0)
                    {
                        ctr_ -= time.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
                        ctr_ = 0;
                        type_ = FadeType.clear;
                    }
                    break;

                // Darken (Screen dissapears)
                case FadeType.darken:
                    // Mirrors lighten: the counter may overshoot TIMER for one frame before it is
                    // clamped and the mode becomes black.
                    if (ctr_ < TIMER)
                    {
                        ctr_ += time.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
                        ctr_ = TIMER;
                        type_ = FadeType.black;
                    }
                    break;
            }
        }


        public static void Draw(SpriteBatch batch)
        {
            float alpha;
            switch (type_)
            {
                // Lighten (Screen appears)
                case FadeType.lighten:
                    // For example, ctr_ = 500 gives alpha 0.5, so the screen is half covered by
                    // black.
                    alpha = (float)ctr_ / TIMER;

                    batch.Begin();
                    batch.Draw(
                        tex_,
                        new Rectangle(
                            0, 0, (int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y),
                        new Color(new Vector4(0, 0, 0, alpha)));
                    batch.End();
                    break;
                // Darken (Screen dissapears)
                case FadeType.darken:
                    // This uses the same formula as lighten, but here ctr_ is rising, so the
                    // overlay grows darker over about one second.
                    alpha = (float)ctr_ / TIMER;

                    batch.Begin();
                    batch.Draw(
                        tex_,
                        new Rectangle(
                            0, 0, (int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y),
                        new Color(new Vector4(0, 0, 0, alpha)));
                    batch.End();
                    break;

                case FadeType.black:
                    batch.Begin();
                    batch.Draw(
                        tex_,
                        new Rectangle(
                            0, 0, (int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y),
                        new Color(new Vector4(0, 0, 0, 1f)));
                    batch.End();
                    break;
            }
        }


        /// <summary>
        /// The current fade setting
        /// </summary>
        public static FadeType Fade
        {
            get { return type_; }
            // Only the mode changes, not the counter, so a new fade starts from wherever the last
            // one ended; after a finished lighten, a darken runs from 0 up to TIMER.
            set { type_ = value; }
        }
    }
}
