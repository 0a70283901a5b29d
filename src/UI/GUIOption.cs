/*
 * A menu entry pairing a line of scaled text with a square image. It is measured once at
 * construction and drawn centered on a given point.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace ThirtySevenDaysToDie.UI {
    public class GUIOption {
        private const int X_INTERVAL = 5;

        private string text_;
        private Texture2D image_;
        private int imageSize_;
        private float textScale_;
        private Vector2 textSize_;
        private Vector2 size_;
        private SpriteFont font_;

        public GUIOption(string text, float textScale, int imageSize, Texture2D image, SpriteFont font) {
            this.text_ = text;
            this.image_ = image;
            this.textScale_ = textScale;
            this.imageSize_ = imageSize;
            this.font_ = font;
            this.textSize_ = font.MeasureString(text);
            // Width is the scaled text, a 5-pixel gap and the image; height is the taller of text
            // and image. Text 100 wide at scale 0.5 with a 32-pixel image gives 50 + 5 + 32 = 87.
            this.size_ = new Vector2((this.textSize_.X * this.textScale_) + X_INTERVAL + this.imageSize_, System.Math.Max((this.textSize_.Y * this.textScale_), this.imageSize_));
        }

        public void Draw(SpriteBatch batch, Vector2 p) {
            // Text starts at the left edge p.X - size_.X/2, with its origin at half the unscaled
            // height so it centres on p.Y. The image ends at the right edge: at width 87 and p.X
            // 200 it starts at 211.5, cast to 211.
            batch.DrawString(this.font_, this.text_, new Vector2(p.X - (this.size_.X / 2.0f), p.Y), Color.Gray, 0.0f, new Vector2(0.0f, this.textSize_.Y / 2.0f), this.textScale_, SpriteEffects.None, 0.0f);
            batch.Draw(this.image_, new Rectangle((int)(p.X + (this.size_.X / 2.0f) - this.imageSize_), (int)(p.Y - (this.imageSize_ / 2)), this.imageSize_, this.imageSize_), Color.White);
        }
    }
}
