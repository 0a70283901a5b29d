/*
 * Draws a shield effect as three copies of the PLAYERSHIELD texture stacked at the object's
 * position, each spinning at its own rate. Update advances one shared angle, and Draw derives
 * every layer's rotation from it. Size pushes a new scale to all three components at once.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Components;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    public class GlowyShield : GameObject
    {
        GraphicsComponent shield1_;
        GraphicsComponent shield2_;
        GraphicsComponent shield3_;

        float rotCtr_ = 0f; 
        float shieldSize = 1f;

        public GlowyShield(float size)
            : base("PLAYERSHIELD", GEffectsResource.getInstance, 1)
        {
            shieldSize = size;

            Texture2D texture = res_.LoadAsset(objectName_, null);
            shield1_ = new GraphicsComponent(objectName_ + "_1_GC", this, texture, texture);
            shield1_.Size = size;

            shield2_ = new GraphicsComponent(objectName_ + "_2_GC", this, texture, texture);
            shield2_.Size = size;

            shield3_ = new GraphicsComponent(objectName_ + "_3_GC", this, texture, texture);
            shield3_.Size = size;
        }

        public float Size
        {
            get { return shieldSize; }
            set
            {
                shieldSize = value;
                shield1_.Size = value;
                shield2_.Size = value;
                shield3_.Size = value;
            }
        }

        public void Initialize(Vector2 position)
        {
            shield1_.SetTransform(position, 0);
            shield2_.SetTransform(position, 0);
            shield3_.SetTransform(position, 0);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Adds 0.05 radians per update and wraps at 2π, so one full turn takes about 126
            // updates.
            rotCtr_ = (rotCtr_ + .05f) % (float)(Math.PI * 2);
        }

        public override void Draw(SpriteBatch batch)
        {
            shield1_.SetTransform(position_, (float)rotCtr_);
            // The second layer spins 1.5 times as fast in the opposite direction, and the third
            // 1.5 times as fast in the same direction. Adding 2π does not change the drawn
            // orientation.
            shield2_.SetTransform(position_, (float)(MathHelper.TwoPi - (rotCtr_ * 1.5f)));
            shield3_.SetTransform(position_, (float)(MathHelper.TwoPi + (rotCtr_ * 1.5f)));

            shield1_.Draw(batch);
            shield2_.Draw(batch);
            shield3_.Draw(batch);
        }
    }
}
