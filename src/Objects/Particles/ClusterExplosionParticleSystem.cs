/*
 * Sets up a burst of small pixel particles that are blended additively and slow down over their
 * lifetime. InitializeConstants fills the spawn ranges and the draw mode on the base
 * ParticleSystem. InitializeParticle runs the base setup for each new particle, then replaces its
 * acceleration.
 */
using ThirtySevenDaysToDie.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    public class ClusterExplosionParticleSystem : ParticleSystem
    {
        public ClusterExplosionParticleSystem(int howManyEffects)
            : base(howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            texture_ = ParticlesResource.getInstance.LoadPixel();
            minInitialSpeed = 0.1f;
            maxInitialSpeed = 0.7f;
            //-------------
            minAcceleration = 0f;
            maxAcceleration = 0f;
            //-------------
            minLifetime = 1 * 1000;
            // The lifetime range is 1000 to 2000. InitializeParticle divides by the chosen
            // lifetime, so this range must stay above zero.
            maxLifetime = 2 * 1000;
            //-------------
            minScale = 0.1f;
            maxScale = 0.2f;
            //-------------
            minNumParticles = 5;
            maxNumParticles = 10;
            //-------------
            minRotationSpeed = -MathHelper.PiOver4 / 1000;
            maxRotationSpeed = MathHelper.PiOver4 / 1000;
            //-------------
            BlendState = BlendState.Additive;
            drawOrder = AdditiveDrawOrder;
        }

        protected override void InitializeParticle(Particle p, Vector2 where, float size, Color? color)
        {
            base.InitializeParticle(p, where, size, color);
            // Acceleration is the initial velocity reversed and spread over the lifetime. For
            // example, velocity (0.5, 0) with lifetime 1500 gives (-0.00033, 0). Applied linearly,
            // that brings the particle to rest at the end of its life. Whatever the zero
            // acceleration range produced is replaced here.
            p.Acceleration = -p.Velocity / (float)p.Lifetime;
        }
    }
}
