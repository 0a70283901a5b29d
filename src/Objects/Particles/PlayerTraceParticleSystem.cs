/*
 * Sets the constants for a faint trail particle effect. Each burst emits 1 to 3 single-pixel
 * particles with a tiny drift speed, no acceleration, no spin, a fixed scale of 1 and a lifetime
 * of 300 to 1000, drawn with additive blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Particles;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    public class PlayerTraceParticleSystem : ParticleSystem
    {
        public PlayerTraceParticleSystem(int howManyEffects) : base(howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            texture_ = Resources.ParticlesResource.getInstance.LoadPixel();

            minInitialSpeed = 0.02f;
            maxInitialSpeed = 0.03f;

            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;

            minLifetime = 300;
            maxLifetime = 1000;

            minScale = 1.0f;
            maxScale = 1.0f;

            minNumParticles = 1;
            maxNumParticles = 3;

            minRotationSpeed = (float)(0);
            maxRotationSpeed = (float)(0);

            // With additive blending, overlapping particles brighten one another instead of
            // covering each other.
            BlendState = BlendState.Additive;
        }
    }
}
