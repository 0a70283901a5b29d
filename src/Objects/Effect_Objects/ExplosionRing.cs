using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    /// <summary>
    /// Pooled shock-wave ring: grows from nothing by a fixed step each update while its tint
    /// fades, and kills itself once it has grown past its size.
    /// </summary>
    public class ExplosionRing : GameObject
    {
        private Texture2D texture_;
        private Vector2 origin_;
        private Color tint_;
        private Color tintNew_;
        private float maxScale_;
        private float currentScale_;
        private float growthSpeed_;

        public ExplosionRing()
            : base("EXPLOSIONRING", GEffectsResource.getInstance, 1)
        {
            texture_ = res_.LoadAsset(objectName_, null);
            origin_ = new Vector2(texture_.Width / 2, texture_.Height / 2);
        }

        /// <summary>
        /// size is the final scale of the ring texture and speed the scale added per update, so
        /// size 1.5 at 0.075 lasts 20 updates.
        /// </summary>
        public void Initialize(float size, float speed, Vector2 position, Color color)
        {
            maxScale_ = size;
            growthSpeed_ = speed;
            position_ = position;
            tint_ = color;
            tintNew_ = color;
            currentScale_ = 0f;
            isAlive_ = true;
            dying_ = false;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (dying_) return;

            if (currentScale_ > maxScale_)
            {
                Kill();
                return;
            }
            currentScale_ += growthSpeed_;
            tintNew_ = tint_ * (1f - currentScale_ / maxScale_);
        }

        public override void Draw(SpriteBatch batch)
        {
            batch.Draw(texture_, position_, null, tintNew_, 0f, origin_, currentScale_, SpriteEffects.None, 0f);
        }
    }
}
