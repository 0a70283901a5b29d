/*
 * Holds one particle's motion and appearance and advances it in millisecond steps. Initialize
 * copies the position, velocity, acceleration, lifetime, scale and spin, resets the age to zero
 * and picks a random starting angle. Update adds the frame's elapsed milliseconds to velocity,
 * position, rotation and age. Active reports whether the age is still below the lifetime. Colour
 * defaults to opaque white.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Objects.Particles
{
    /// <summary>
    /// Represents a single particle
    /// </summary>
    public class Particle
    {
        private Vector2 position_;

        private Vector2 velocity_;

        private Vector2 acceleration_;

        private int lifetime;

        private int timeSinceStart;

        private float scale;

        private float rotation;

        private float rotationSpeed;

        /// <summary>
        /// Initialize does not touch the colour, so a colour set earlier stays in place when a
        /// particle is initialized again.
        /// </summary>
        private Color color_ = new Color(new Vector4(1f, 1f, 1f, 1f));


        public Vector2 Position
        {
            get { return position_; }
            set { position_ = value; }
        }
        public Vector2 Velocity
        {
            get { return velocity_; }
            set { velocity_ = value; }
        }
        public Vector2 Acceleration
        {
            get { return acceleration_; }
            set { acceleration_ = value; }
        }
        public Color Color
        {
            get { return color_; }
            set { color_ = value; }
        }
        public int Lifetime
        {
            get { return lifetime; }
            set { lifetime = value; }
        }
        public int TimeSinceStart
        {
            get { return timeSinceStart; }
            set { timeSinceStart = value; }
        }
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }       
        public float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }

        /// <summary>
        /// Returns whether the particle is currently active (not past its lifetime).
        /// </summary>
        public bool Active()
        {
            // Age equal to lifetime already counts as inactive, so a lifetime of zero or less
            // yields a particle that is inactive from the start.
            return TimeSinceStart < Lifetime;
        }

        /// <summary>
        /// Initializes the particle with given parameters
        /// </summary>
        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration, int lifetime, float scale,  float rotationSpeed)
        {
            position_.X = position.X;
            position_.Y = position.Y;
            velocity_.X = velocity.X;
            velocity_.Y = velocity.Y;
            acceleration_.X = acceleration.X;
            acceleration_.Y = acceleration.Y;
            this.Lifetime = lifetime;
            this.Scale = scale;
            this.RotationSpeed = rotationSpeed;

            this.TimeSinceStart = 0;
            // Random starting angle in [0, 2pi) from the shared generator, so particles in one
            // burst don't all face the same way.
            this.Rotation = (float)(GlobalData.RND.NextDouble() * MathHelper.TwoPi);
        }

        /// <summary>
        /// Updates the particle.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Milliseconds is the millisecond part of the TimeSpan (0 to 999), and all rates on
            // this particle are per millisecond.
            int delta = gameTime.ElapsedGameTime.Milliseconds;
            // Velocity changes before position, so the move uses the new velocity: v 0.4, a
            // -0.0004, delta 16 gives v 0.3936 and a step of about 6.30.
            this.velocity_.X += this.Acceleration.X * delta;
            this.velocity_.Y += this.Acceleration.Y * delta;
            this.position_.X += this.velocity_.X * delta;
            this.position_.Y += this.velocity_.Y * delta;
            this.Rotation += this.RotationSpeed * delta;
            this.TimeSinceStart += delta;
        }

        /// <summary>
        ///  Draws the particle
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            
        }

    }
}
