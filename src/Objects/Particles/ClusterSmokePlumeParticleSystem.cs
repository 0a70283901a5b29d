using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Particles
{
	/// <summary>
	/// A particle system that creates a smoke plume effect out of 
	/// medium-sized particles that rise upward with a low random speed.
	/// </summary>
	public class ClusterSmokePlumeParticleSystem : ParticleSystem
	{
		public ClusterSmokePlumeParticleSystem(int howManyEffects)
			: base(howManyEffects)
		{
		}

		/// <summary>
		/// Set up the constants that will give this particle system its behavior and properties.
		/// </summary>
		protected override void InitializeConstants()
		{
			texture_ = ParticlesResource.getInstance.LoadAsset("SMOKE");

			// low initial random speed, to make the cluster stay together as it rises
			minInitialSpeed = 0.001f;
			maxInitialSpeed = 0.005f;

			// doesn't accelerate in any particular direction
			minAcceleration = 0f;
			maxAcceleration = 0f;

			// lives for half a second before fading away
			minLifetime = 500;
			maxLifetime = 500;

			// from half to full size
			minScale = 0.5f;
			maxScale = 1.0f;

			// one particle per emission
			minNumParticles = 1;
			maxNumParticles = 1;

			// slow random rotation in either direction
			minRotationSpeed = -MathHelper.PiOver4 / 4000.0f;
			maxRotationSpeed = MathHelper.PiOver4 / 4000.0f;

			// alpha blending
			BlendState = BlendState.AlphaBlend;
			delayMax_ = 0.1f;
		}

		/// <summary>
		/// Find a random direction for the cluster to rise.
		/// </summary>
		protected override Vector2 PickRandomDirection()
		{
			// The angle stays within 10 degrees of straight up. Y is negated because screen Y
			// grows downward, so 90 degrees gives (0, -1) and the puff rises.
			float angle = GlobalFunctions.RandomBetween(MathHelper.ToRadians(80), MathHelper.ToRadians(100));
			Vector2 direction = Vector2.Zero;
			direction.X = (float)Math.Cos(angle);
			direction.Y = -(float)Math.Sin(angle);
			return direction;
		}

		protected override void InitializeParticle(Particle p, Vector2 where, float size, Color? color)
		{
			base.InitializeParticle(p, where, size, color);
		}
	}
}
