/*
 * Cuts a sprite-sheet region into equal frame rectangles and steps through them over time. The
 * constructor lays the frames out row by row, `Update` advances at most one frame per call once
 * enough game time has built up, and `CurrentFrame` returns the rectangle to draw. `Reset` or the
 * `CurrentFrameNumber` setter move playback back or to a chosen frame.
 */
namespace ThirtySevenDaysToDie.Graphics
{
    using Microsoft.Xna.Framework;

    public class Animation
    {
        private Rectangle[] frames;
        private int columns_;
        private int rows_;
        /// <summary>
        /// Seconds each frame stays on screen; the constructor replaces this default with 1/speed.
        /// </summary>
        private float frameLength = 0.05f;
        private float timer;
        private int currentFrame;

        public Animation(int width, int height, int numFrames, int xOffset, int yOffset, int speed, int rows)
        {
            rows_ = rows;
            // Rounds up so every frame has a column: 5 frames over 2 rows gives 2 + 1 = 3 columns.
            // Each frame is then width/3 wide.
            columns_ = (numFrames / rows) + (numFrames % rows == 0 ? 0 : 1);
            this.frameLength = 1f / speed;
            this.frames = new Rectangle[numFrames];

            int width1 = width / columns_;
            int height1 = height / rows_;
            int currentFrame = 0;

            for (int j = 0; j < rows_;j++)
            {
                for(int i = 0; i < columns_; i++)
                {
                    this.frames[currentFrame] = new Rectangle(xOffset + (width1 * i), yOffset + (height1 * j), width1, height1);
                    currentFrame++;
                    // The last row may be partly filled; with 5 frames in a 3x2 grid the sixth
                    // cell is never created.
                    if (currentFrame >= numFrames)
                        return;
                }
            }
        }

        public int FramesPerSecond
        {
            // Truncates, so a frame length of 0.03 s reads as 33, not 33.33.
            get { return (int)(1f / this.frameLength); }
            set { this.frameLength = 1f / value; }
        }

        public Rectangle CurrentFrame
        {
            get { return this.frames[this.currentFrame]; }
        }

        public void Update(GameTime gameTime)
        {
            this.timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (this.timer >= this.frameLength)
            {
                // The timer restarts at zero rather than keeping the leftover time, so a long
                // frame still advances only one step.
                this.timer = 0;
                this.currentFrame++;
                this.currentFrame %= this.frames.Length;
            }
        }

        public void Reset()
        {
            this.currentFrame = 0;
            this.timer = 0;
        }

        public int CurrentFrameNumber
        {
            get { return this.currentFrame; }
            set { this.currentFrame = value; }
        }
    }
}
