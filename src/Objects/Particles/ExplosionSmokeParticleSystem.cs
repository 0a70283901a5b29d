/*
 * Explosion smoke: five to ten slow-turning particles that start faster than the ambient plume and
 * are slowed by negative acceleration. They last one to two and a half seconds' worth of lifetime
 * units, use alpha blending and draw at order 0.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Particles;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    public class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(int howManyEffects) : base(howManyEffects){}

        protected override void InitializeConstants()
        {
            texture_ = ParticlesResource.getInstance.LoadAsset("SMOKE", null);
            minInitialSpeed = .02f;
            maxInitialSpeed = .2f;
            minAcceleration = -.00001f;
            // Both bounds are negative. At the extremes the speed is 0.2 − 0.00005 × 2500 = 0.075,
            // still above zero at the end of the lifetime.
            maxAcceleration = -.00005f;
            minLifetime = 1000;
            maxLifetime = 2500;
            minScale = .50f;
            maxScale = 1.0f;
            minNumParticles = 5;
            maxNumParticles = 10;
            minRotationSpeed = -MathHelper.PiOver4 / 1000.0f;
            maxRotationSpeed = MathHelper.PiOver4 / 1000.0f;
            BlendState = BlendState.AlphaBlend;
            drawOrder = 0.0f;
        }
    }
}
