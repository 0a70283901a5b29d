/*
 * A particle system that emits one slow, alpha-blended smoke puff per emission, pushed roughly
 * upward. It overrides InitializeConstants for its ranges and PickRandomDirection to narrow the
 * emission angle. Its InitializeParticle adds nothing to the base behaviour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Particles {
    public class SmokePlumeParticleSystem : ParticleSystem {
        public SmokePlumeParticleSystem(int howManyEffects) : base(howManyEffects) {
        }

        protected override void InitializeConstants() {
            this.texture_ = ParticlesResource.getInstance.LoadAsset("SMOKE", null);

            
            this.minInitialSpeed = 0.001f;
            this.maxInitialSpeed = 0.005f;

            this.minAcceleration = 0.0f;
            this.maxAcceleration = 0.0f;

            this.minLifetime = 500;
            this.maxLifetime = 1000;

            this.minScale = 0.5f;
            this.maxScale = 1.0f;

            // Exactly one particle per emission.
            this.minNumParticles = 1;
            this.maxNumParticles = 1;

            this.minRotationSpeed = -0.00019634955f;
            this.maxRotationSpeed = 0.00019634955f;

            this.BlendState = BlendState.AlphaBlend;
            this.delayMax_ = 0.1f;
        }
        
        protected override Vector2 PickRandomDirection() {
            // Angles between 80° and 100° keep each puff within 10° of vertical.
            float angle = GlobalFunctions.RandomBetween(MathHelper.ToRadians(80), MathHelper.ToRadians(100));
            Vector2 direction = Vector2.Zero;

            direction.X = (float)Math.Cos(angle);
            // Sine is negated because screen Y grows downward. 90° gives (0, -1), straight up, and
            // 80° gives about (0.17, -0.98).
            direction.Y = -(float)Math.Sin(angle);
            return direction;
        }

        protected override void InitializeParticle(Particle p, Vector2 where, float size, Nullable<Color> color) {
            base.InitializeParticle(p, where, size, color);
        }
    }
}
