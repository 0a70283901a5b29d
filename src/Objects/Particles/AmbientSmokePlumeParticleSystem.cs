/*
 * A slow smoke plume that rises roughly straight up. Creation constants give tiny speeds, no
 * acceleration and one to three particles per burst. The launch direction is limited to a narrow
 * upward cone.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    public class AmbientSmokePlumeParticleSystem : ParticleSystem
    {
        public AmbientSmokePlumeParticleSystem(int howManyEffects) : base(howManyEffects) { }

        /// <summary>
        /// Set the values that control how particles are created.
        /// </summary>
        protected override void InitializeConstants()
        {
            texture_ = ParticlesResource.getInstance.LoadAsset("SMOKE", null);
            minInitialSpeed = .001f;
            maxInitialSpeed = .005f;
            //distance from source = 1/2 * (maxInitialSpeed + maxAcceleration*maxLifetime) * maxLifetime
            minAcceleration = 0.0f;
            // With no acceleration, the formula above gives at most ½ × (0.005 + 0) × 1000 = 2.5
            // units from the source.
            maxAcceleration = 0.0f;
            minLifetime = 500;
            maxLifetime = 1000;
            minScale = .5f;
            maxScale = 1.0f;
            minNumParticles = 1;
            maxNumParticles = 3;
            minRotationSpeed = -MathHelper.PiOver4 / 4000.0f;
            maxRotationSpeed = MathHelper.PiOver4 / 4000.0f;
            BlendState = BlendState.AlphaBlend;
            delayMax_ = 0.1f;
        }

        /// <summary>
        /// Picks an angle between 80° and 100° and turns it into a unit vector. The Y component is
        /// negated, so with Y growing downward the cone points up. For example, 90° gives (0, -1).
        /// </summary>
        protected override Vector2 PickRandomDirection()
        {
            float angle = GlobalFunctions.RandomBetween(
                MathHelper.ToRadians(80),
                MathHelper.ToRadians(100));
            Vector2 direction = Vector2.Zero;
            direction.X = (float)Math.Cos(angle);
            direction.Y = -(float)Math.Sin(angle);
            return direction;
        }


        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void InitializeParticle(Particle p, Vector2 where, float size, Color? color)
        {
            base.InitializeParticle(p, where, size, color);
        }
    }
}
