/*
 * A particle system for blood spatter that draws additively and slows every particle to a stop by
 * the end of its lifetime.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    public class BloodParticleSystem : ParticleSystem
    {
        public BloodParticleSystem(int howManyEffects)
            : base(howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            texture_ = ParticlesResource.getInstance.LoadAsset("BLOOD", null);

            minInitialSpeed = 0.004f;
            maxInitialSpeed = 0.02f;

            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;

            minLifetime = 100;
            maxLifetime = 500;

            minScale = 1f;
            maxScale = 2f;

            minNumParticles = 2;
            maxNumParticles = 3;

            minRotationSpeed = -(float)(Math.PI / 4000);
            maxRotationSpeed = (float)(Math.PI / 4000);

            BlendState = BlendState.Additive;
            drawOrder = AdditiveDrawOrder;
        }

        protected override void InitializeParticle(Particle p, Vector2 where, float size, Color? color)
        {
        	base.InitializeParticle(p, where, size, color);
        	
        	// Acceleration of minus velocity over lifetime brings the speed to zero just as the
        	// particle expires, which overrides the zero acceleration range. For example, speed
        	// 0.02 with lifetime 500 loses 0.00004 per unit of time.
        	p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}
