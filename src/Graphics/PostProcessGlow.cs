using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Graphics
{
    /// <summary>
    /// Makes what is bright in a render target glow: the picture is halved three times over, which
    /// linear filtering blurs, and the blurred copies are laid additively over it, together as
    /// strong as strength times the picture.
    /// </summary>
    public class PostProcessGlow
    {
        private GraphicsDevice device_;
        private SpriteBatch batch_;
        private RenderTarget2D copy_;
        private RenderTarget2D[] blurred_ = new RenderTarget2D[3];

        public PostProcessGlow(GraphicsDevice device, int width, int height, ContentManager content, SpriteBatch batch)
        {
            device_ = device;
            batch_ = batch;
            copy_ = new RenderTarget2D(device, width, height);
            for (int i = 0; i < blurred_.Length; i++)
            {
                width = (width + 1) / 2;
                height = (height + 1) / 2;
                blurred_[i] = new RenderTarget2D(device, width, height);
            }
        }

        /// <summary>
        /// source and target may be the same render target. Leaves the back buffer set.
        /// </summary>
        public void ApplyEffect(RenderTarget2D source, RenderTarget2D target, float strength)
        {
            device_.SetRenderTarget(copy_);
            batch_.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            batch_.Draw(source, copy_.Bounds, Color.White);
            batch_.End();

            Texture2D larger = copy_;
            foreach (RenderTarget2D rt in blurred_)
            {
                device_.SetRenderTarget(rt);
                batch_.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp, null, null);
                batch_.Draw(larger, rt.Bounds, Color.White);
                batch_.End();
                larger = rt;
            }

            device_.SetRenderTarget(target);
            batch_.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            batch_.Draw(copy_, target.Bounds, Color.White);
            batch_.End();

            Color glow = Color.White * (strength / blurred_.Length);
            batch_.Begin(SpriteSortMode.Immediate, BlendState.Additive, SamplerState.LinearClamp, null, null);
            foreach (RenderTarget2D rt in blurred_)
            {
                batch_.Draw(rt, target.Bounds, glow);
            }
            batch_.End();

            device_.SetRenderTarget(null);
        }
    }
}
