/*
 * Loads the game's shader effects through a content manager and keeps them in static fields for
 * drawing code. The ray and text effects take the screen size when they load, so
 * GlobalData.ScreenSize must be set before LoadHLSL and those parameters keep their load-time
 * values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Resources {
	public static class EffectsResource {
		public static Effect RayEffect;
		public static Effect TextEffect;
		public static Effect LightningDrawEffect;
		public static Effect GlowEffect;
		public static Effect LightupEffect;

		public static void LoadHLSL(ContentManager content) {
			#region rayEffect
			RayEffect = content.Load<Effect>("HLSL/rays");
			// Sets pixelSize to one pixel as a fraction of the screen. For 1280x720 that gives
			// (1/1280, 1/720).
			RayEffect.Parameters["pixelSize"].SetValue(Vector2.One / GlobalData.ScreenSize);
			RayEffect.Parameters["Viewport"].SetValue(GlobalData.ScreenSize);
			#endregion
			#region text
			TextEffect = content.Load<Effect>("HLSL/textScroll");
			TextEffect.Parameters["Viewport"].SetValue(GlobalData.ScreenSize);
			#endregion
			#region LightningEffect
			// The lightning draw and glow effects get no parameters here.
			LightningDrawEffect = content.Load<Effect>("HLSL/LightningDraw");
			GlowEffect = content.Load<Effect>("HLSL/LightningGlow");
			#endregion
			#region Lightup
			LightupEffect = content.Load<Effect>("HLSL/lightup");
			#endregion
		}
	}
}
