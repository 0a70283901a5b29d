/*
 * Applies a light-up shader once per live explosion to a rendered frame, then draws the result to
 * the screen. DrawLightUpEffect copies the input into one of two viewport-sized render targets and
 * ping-pongs between them. Each pass reads the previous result and writes the other target, and
 * Draw blits whichever target was written last. Update swaps in the explosion array read by the
 * next Draw.
 */
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Graphics {
    public class PostProcessor {
        private GraphicsDevice GraphicsDevice;
        private RenderTarget2D rtLightup_;
        private RenderTarget2D rtLightupSwap_;
        private ExplosionA[] explosions_;

        public PostProcessor(ExplosionA[] explosions, GraphicsDevice graphicsDevice) {
            this.GraphicsDevice = graphicsDevice;
            this.explosions_ = explosions;
            // Both targets take the viewport size at construction and are not resized afterwards.
            this.rtLightup_ = new RenderTarget2D(this.GraphicsDevice, this.GraphicsDevice.Viewport.Width, this.GraphicsDevice.Viewport.Height);
            this.rtLightupSwap_ = new RenderTarget2D(this.GraphicsDevice, this.GraphicsDevice.Viewport.Width, this.GraphicsDevice.Viewport.Height);
        }

        public void Draw(Texture2D texture, SpriteBatch spriteBatch, int cameraID) {
            texture = this.DrawLightUpEffect(texture, spriteBatch, cameraID);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(texture, Vector2.Zero, Color.White);
            spriteBatch.End();
        }

        private Texture2D DrawLightUpEffect(Texture2D texture, SpriteBatch spriteBatch, int cameraID) {
            // Copying the frame first gives the passes a source that is never the target being
            // written. When no explosion is alive, this copy is what gets returned.
            this.GraphicsDevice.SetRenderTarget(this.rtLightup_);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(texture, Vector2.Zero, Color.White);
            spriteBatch.End();
            RenderTarget2D current = this.rtLightup_;
            foreach (ExplosionA e in this.explosions_) {
                if (e.isAlive) {
                    // With three live explosions, the passes write swap, lightup, swap, and
                    // current ends on the swap target.
                    RenderTarget2D next = current == this.rtLightup_ ? this.rtLightupSwap_ : this.rtLightup_;
                    this.GraphicsDevice.SetRenderTarget(next);
                    // The camera matrix turns the world position into screen space, and dividing
                    // by ScreenSize scales it to the range the shader's Position parameter
                    // receives.
                    Vector2 u = Vector2.Transform(e.Position, GlobalData.Camera[cameraID].CameraMatrix);
                    EffectsResource.LightupEffect.Parameters["Position"].SetValue(u / GlobalData.ScreenSize);
                    EffectsResource.LightupEffect.Parameters["Intensity"].SetValue(e.Intensity);
                    EffectsResource.LightupEffect.Parameters["Radius"].SetValue(e.Radius);
                    EffectsResource.LightupEffect.Parameters["Strength"].SetValue(e.Strength);
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
                    EffectsResource.LightupEffect.Techniques[0].Passes[0].Apply();
                    spriteBatch.Draw(current, Vector2.Zero, Color.White);
                    spriteBatch.End();
                    current = next;
                }
            }

            // Restoring the default target before returning lets Draw render to the back buffer.
            this.GraphicsDevice.SetRenderTarget(null);
            return current;
        }

        public void Update(ExplosionA[] explosions) {
            this.explosions_ = explosions;
        }

    }
}
