using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    /// <summary>
    /// A fixed pool of particles. Each AddParticles call starts minNumParticles to
    /// maxNumParticles free particles; Update moves them and hands each back to the pool once its
    /// lifetime is over. Speeds, accelerations and rotation speeds are per millisecond, lifetimes
    /// in milliseconds. Subclasses set the constants in InitializeConstants.
    /// </summary>
    public abstract class ParticleSystem
    {
        /// <summary>
        /// Layer depth of the additive systems; some systems reuse it as a small minimum.
        /// </summary>
        public const float AdditiveDrawOrder = 0.1f;

        public Texture2D texture_;
        public BlendState BlendState = BlendState.AlphaBlend;
        public float drawOrder;
        /// <summary>
        /// Longest random delay before a particle appears, as a fraction of its lifetime.
        /// </summary>
        public float delayMax_;

        public int minNumParticles;
        public int maxNumParticles;
        public float minInitialSpeed;
        public float maxInitialSpeed;
        public float minAcceleration;
        public float maxAcceleration;
        public float minRotationSpeed;
        public float maxRotationSpeed;
        public int minLifetime;
        public int maxLifetime;
        public float minScale;
        public float maxScale;

        private List<Particle> activeParticles_;
        private Queue<Particle> freeParticles_;

        /// <summary>
        /// The pool holds howManyEffects bursts of maxNumParticles, as set by InitializeConstants.
        /// When it is empty, further particles are dropped.
        /// </summary>
        protected ParticleSystem(int howManyEffects)
        {
            InitializeConstants();

            int poolSize = howManyEffects * maxNumParticles;
            activeParticles_ = new List<Particle>(poolSize);
            freeParticles_ = new Queue<Particle>(poolSize);
            for (int i = 0; i < poolSize; i++)
            {
                freeParticles_.Enqueue(new Particle());
            }
        }

        protected abstract void InitializeConstants();

        /// <summary>
        /// Any direction, evenly spread.
        /// </summary>
        protected virtual Vector2 PickRandomDirection()
        {
            float angle = GlobalFunctions.RandomBetween(0, MathHelper.TwoPi);
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        /// <summary>
        /// Starts p at where with random values from the ranges. size multiplies the scale; a null
        /// color leaves the particle white.
        /// </summary>
        protected virtual void InitializeParticle(Particle p, Vector2 where, float size, Color? color)
        {
            Vector2 direction = PickRandomDirection();
            float velocity = GlobalFunctions.RandomBetween(minInitialSpeed, maxInitialSpeed);
            float acceleration = GlobalFunctions.RandomBetween(minAcceleration, maxAcceleration);
            int lifetime = (int)GlobalFunctions.RandomBetween(minLifetime, maxLifetime);
            float scale = GlobalFunctions.RandomBetween(minScale, maxScale) * size;
            float rotationSpeed = GlobalFunctions.RandomBetween(minRotationSpeed, maxRotationSpeed);

            p.Initialize(where, velocity * direction, acceleration * direction, lifetime, scale, rotationSpeed);
            p.Color = color.HasValue ? color.Value : Color.White;
            // A delayed particle waits with a negative age, unseen and still.
            p.TimeSinceStart = -(int)(GlobalFunctions.RandomBetween(0, delayMax_) * lifetime);
        }

        public void AddParticles(Vector2 where, float size)
        {
            AddParticles(where, size, null);
        }

        public void AddParticles(Vector2 where, float size, Color? color)
        {
            int numParticles = GlobalData.RND.Next(minNumParticles, maxNumParticles + 1);
            for (int i = 0; i < numParticles && freeParticles_.Count > 0; i++)
            {
                Particle p = freeParticles_.Dequeue();
                InitializeParticle(p, where, size, color);
                activeParticles_.Add(p);
            }
        }

        public void Update(GameTime time)
        {
            for (int i = activeParticles_.Count - 1; i >= 0; i--)
            {
                Particle p = activeParticles_[i];
                if (p.TimeSinceStart < 0)
                    p.TimeSinceStart += time.ElapsedGameTime.Milliseconds;
                else
                    p.Update(time);

                if (!p.Active())
                {
                    activeParticles_.RemoveAt(i);
                    freeParticles_.Enqueue(p);
                }
            }
        }

        /// <summary>
        /// Draws into a batch the caller has begun. Each particle fades in and out over its life,
        /// fully opaque halfway through.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            Vector2 origin = new Vector2(texture_.Width / 2, texture_.Height / 2);
            foreach (Particle p in activeParticles_)
            {
                if (p.TimeSinceStart < 0)
                    continue;

                float age = p.TimeSinceStart / (float)p.Lifetime;
                float alpha = 4 * age * (1 - age);
                batch.Draw(texture_, p.Position, null, p.Color * alpha, p.Rotation, origin, p.Scale, SpriteEffects.None, drawOrder);
            }
        }
    }
}
