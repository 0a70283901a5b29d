/*
 * A small fiery burst of two to four additive-blended particles. Each particle's acceleration is
 * chosen per particle so that it comes to rest exactly as its lifetime ends.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Particles;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    public class SmallExplosionParticleSystem : ParticleSystem
    {
        public SmallExplosionParticleSystem(int howManyEffects) : base(howManyEffects){}

        protected override void InitializeConstants()
        {
            texture_ = GEffectsResource.getInstance.LoadAsset("SEXPLOSION", null);
            minInitialSpeed = .01f;
            maxInitialSpeed = .02f;
            minAcceleration = 0.00000f;
            // Zero here because InitializeParticle replaces the acceleration for each particle.
            maxAcceleration = 0.00000f;
            minLifetime = 500;
            maxLifetime = 800;
            minScale = .50f;
            maxScale = 1.0f;
            minNumParticles = 2;
            maxNumParticles = 4;
            minRotationSpeed = -MathHelper.PiOver4 / 1000.0f;
            maxRotationSpeed = MathHelper.PiOver4 / 1000.0f;
            // additive blending is very good at creating fiery effects.
            BlendState = BlendState.Additive;
            drawOrder = AdditiveDrawOrder;
        }


        protected override void InitializeParticle(Particle p,
        Vector2 where, float size, Color? color)
        {
            base.InitializeParticle(p, where, size, color);
            // Opposes the starting velocity so that velocity reaches zero after Lifetime. For
            // example, a speed of 0.02 over 800 gives −0.000025 per unit, and 0.02 − 0.000025 ×
            // 800 = 0.
            p.Acceleration = -p.Velocity / (float)p.Lifetime;
        }
    }
}
