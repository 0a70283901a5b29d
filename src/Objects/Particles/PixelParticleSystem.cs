/*
 * A particle system tuned for bursts of 40 to 80 small additive pixels that spread out and slow to
 * a stop over their lifetime. InitializeConstants sets the ranges the base ParticleSystem draws
 * from. InitializeParticle then adds a per-particle deceleration.
 */
using System;
using ThirtySevenDaysToDie;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Particles {
    public class PixelParticleSystem : ParticleSystem {
        public PixelParticleSystem(int howManyEffects)
            : base(howManyEffects) {
        }

        protected override void InitializeConstants() {
            this.texture_ = ParticlesResource.getInstance.LoadPixel();

            this.minInitialSpeed = 0.1f;
            this.maxInitialSpeed = 0.7f;

            this.minAcceleration = 0.0f;
            this.maxAcceleration = 0.0f;

            this.minLifetime = 2000;
            this.maxLifetime = 3000;

            this.minScale = 1.0f;
            this.maxScale = 2.0f;

            this.minNumParticles = 40;
            this.maxNumParticles = 80;

            this.minRotationSpeed = -0.0007853982f;
            this.maxRotationSpeed = 0.0007853982f;

            // Additive blending makes overlapping pixels brighter instead of hiding each other.
            this.BlendState = BlendState.Additive;
            this.drawOrder = AdditiveDrawOrder;
        }

        protected override void InitializeParticle(Particle p, Vector2 where, float size, Nullable<Color> color) {
            base.InitializeParticle(p, where, size, color);
            // Velocity is reversed and spread over the lifetime, so it cancels the starting
            // velocity after Lifetime time units. Speed 0.5 with lifetime 2500 gives -0.0002 per
            // unit. This runs after the base call, so it uses the Velocity and Lifetime that call
            // leaves.
            p.Acceleration = -p.Velocity / (float)p.Lifetime;
        }
    }
}
