/*
 * Configures an additively blended explosion burst and makes each particle slow to rest over its
 * own lifetime. InitializeConstants sets the texture and the ranges for speed, lifetime in
 * milliseconds, scale, particle count and spin. InitializeParticle lets the base class fill in the
 * particle, then replaces its acceleration.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    public class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(int howManyEffects) : 
            base(howManyEffects)
        {
           
        }
        protected override void InitializeConstants()
        {
            texture_ = ParticlesResource.getInstance.LoadAsset("EXPLOSION");
            minInitialSpeed = .040f;
            maxInitialSpeed = .4f;
            minAcceleration = 0f;
            maxAcceleration = 0f;
            minLifetime = 500;
            maxLifetime = 1000;
            minScale = .2f;
            maxScale = .5f;
            minNumParticles = 20;
            maxNumParticles = 25;
            // Spin is in radians per millisecond: pi/4000 gives at most an eighth of a turn per
            // second, in either direction.
            minRotationSpeed = -(float)MathHelper.Pi / 4000.0f;
            maxRotationSpeed = (float)MathHelper.Pi / 4000.0f;
            BlendState = BlendState.Additive;
            drawOrder = AdditiveDrawOrder;
        }

        protected override void InitializeParticle(Particle p, Vector2 where, float size, Color? color)
        {
            base.InitializeParticle(p, where, size, color);
            // Deceleration that cancels the starting velocity by the end of the lifetime: speed
            // 0.4 with lifetime 1000 gives -0.0004 per ms squared, so Particle.Update brings
            // velocity to about zero after 1000 ms.
            p.Acceleration = -p.Velocity / (float)p.Lifetime;

        }
    }
}
