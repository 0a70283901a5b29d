/*
 * A short-lived text popup that grows, fades and rises from a point. Initialize picks the text,
 * color, glow vector and maximum scale from the FloatingTextType. Update then adds 0.05 to the
 * scale and moves the text up 1.875 pixels each time, fading the color, and kills the object once
 * the scale passes its maximum. Draw centres the string on the position by using half its measured
 * size as the origin.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    public class FloatingText : GameObject
    {
        float maxScale_;
        float currentScale_;
        float growthSpeed_;
        public static bool IsBacklight = false;
        /// <summary>
        /// text_ refers to a UIData string, while scoreText_ is this object's own buffer, refilled
        /// by Initialize for score popups.
        /// </summary>
        StringBuilder text_;
        StringBuilder scoreText_;
        Vector2 strSize_;
        Color c_ = Color.Green;
        Color b_ = Color.White;
        Color cNew_ = Color.White;
        Vector3 bVec_;//bloom infused vector
        FloatingTextType ftt_;

        public FloatingText()
        {
            scoreText_ = new StringBuilder(10);
        }

        public void Initialize(FloatingTextType ftt, Vector2 position, int id, int score, ObjectColor oColor)
        {
            ftt_ = ftt;
            switch (ftt_)
            {
                case FloatingTextType.lives:
                    c_ = oColor == ObjectColor.red ? Color.Red : Color.Blue;
                    b_ = oColor == ObjectColor.red ? Color.Blue : Color.Red;
                    text_ = UIData.LIFE_UP;
                    maxScale_ = 3f;
                    break;
                case FloatingTextType.mult:
                    c_ = oColor == ObjectColor.red ? Color.Red : Color.Blue;
                    bVec_ = oColor == ObjectColor.red ? new Vector3(0, 0, 1) : new Vector3(1, 0, 0);
                    text_ = UIData.MULTIPLIER[id];
                    maxScale_ = 2f;
                    break;
                case FloatingTextType.weap:
                    c_ = oColor == ObjectColor.red ? Color.Red : Color.Blue;
                    bVec_ = oColor == ObjectColor.red ? new Vector3(0, 0, 1) : new Vector3(1, 0, 0);

                    text_ = UIData.WEAPON_UP;
                    maxScale_ = 2f;
                    break;
                case FloatingTextType.bombs:
                    c_ = oColor == ObjectColor.red ? Color.Red : Color.Blue;
                    bVec_ = oColor == ObjectColor.red ? new Vector3(0, 0, 1) : new Vector3(1, 0, 0);

                    text_ = UIData.BOMB_UP;
                    maxScale_ = 3f;
                    break;
                case FloatingTextType.score:
                {
                    if (score >= 500)
                    {
                        c_ = Color.White;
                        bVec_ = new Vector3(0, 1, 0);
                    }
                    else
                    {
                        // Below 500 the tint whitens with the score: a score of 100 gives c_ =
                        // (0.5, 1, 0.5) and bVec_ = (0.5, 1, 0.5).
                        float f = (float)score;
                        c_ = new Color(f / (float)200, 1, f / (float)200);
                        bVec_ = new Vector3(1 - f / (float)200, 1, 1 - f / (float)200);
                    }
                    UIData.IntToStatusString(scoreText_, score);
                    // Divides as integers first, then clamps: a score of 7 gives 1, 10 gives 2,
                    // and anything from 15 up stays at 3.
                    maxScale_ = MathHelper.Clamp((float)((int)(score / 5)), 1f, 3f);
                    break;
                }
            }
            b_ = new Color(bVec_);
            position_ = position;
            currentScale_ = 0f;
            growthSpeed_ = .125f;
            // The half-size is measured from whichever buffer Draw will use, so the origin centres
            // that string.
            if (ftt != FloatingTextType.score)
            {
                strSize_ = FontsResource.GUIFont.MeasureString(text_) / 2f;
            }
            else
            {
                strSize_ = FontsResource.GUIFont.MeasureString(scoreText_) / 2f;
            }
            isAlive_ = true;
            dying_ = false;
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (dying_) return;

            // Update adds 0.05 per call, so a maximum scale of 2 ends after about 41 updates and a
            // maximum of 3 after about 61.
            if (currentScale_ > maxScale_)
            {
                Kill();
                return;
            }
            currentScale_ += .05f;
            // The fade factor falls from near 1 to 0 as the scale nears its maximum. Multiplying
            // the Color by it scales alpha too, so the text fades out.
            float temp = 1f - (currentScale_ / maxScale_);
            cNew_ = (c_ * temp);
            position_.Y -= growthSpeed_ * 15;
        }

        public override void Draw(SpriteBatch batch)
        {
            if (ftt_ != FloatingTextType.score)
            {
                batch.DrawString(FontsResource.GUIFont, text_, position_, cNew_, 0f, strSize_, currentScale_, SpriteEffects.None, 0f);
            }
            else
            {
                batch.DrawString(FontsResource.GUIFont, scoreText_, position_, cNew_, 0f, strSize_, currentScale_, SpriteEffects.None, 0f);
            }
        }
    }
}
