using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Objects.Particles;
using ThirtySevenDaysToDie.Resources;
using Xunit;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// Particle lifetimes, the particle slot names, and sprite animations.
    /// </summary>
    public class EffectsTests
    {
        /// <summary>
        /// A system as the game's are made: constants in InitializeConstants, the base's
        /// InitializeParticle extended; it notes every particle it starts.
        /// </summary>
        class NotingParticleSystem : ParticleSystem
        {
            public readonly List<Particle> Started = new List<Particle>();

            public NotingParticleSystem() : base(2) { }

            protected override void InitializeConstants()
            {
                minNumParticles = 3;
                maxNumParticles = 3;
                minLifetime = 500;
                maxLifetime = 500;
                minInitialSpeed = 0.1f;
                maxInitialSpeed = 0.1f;
                minScale = 1f;
                maxScale = 1f;
            }

            protected override void InitializeParticle(Particle p, Vector2 where, float size, Color? color)
            {
                base.InitializeParticle(p, where, size, color);
                Started.Add(p);
            }
        }

        static GameTime Step(int milliseconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds));
        }

        [Fact]
        public void ParticlesLiveOutTheirLifetimeAndThenReturnToThePool()
        {
            NotingParticleSystem system = new NotingParticleSystem();

            system.AddParticles(Vector2.Zero, 1f);
            for (int i = 0; i < 4; i++)
                system.Update(Step(100));
            List<Particle> first = system.Started.ToList();
            Assert.Equal(3, first.Count);
            // 400 ms at 0.1 units per ms.
            Assert.All(first, p => { Assert.True(p.Active()); Assert.Equal(40f, p.Position.Length(), 2); });

            // Living particles are not handed out again: the second burst takes the other three.
            system.AddParticles(Vector2.Zero, 1f);
            Assert.Empty(system.Started.Skip(3).Intersect(first));

            // The first burst's 500 ms are over, the second's are not.
            system.Update(Step(200));
            Assert.All(first, p => Assert.False(p.Active()));
            Assert.All(system.Started.Skip(3), p => Assert.True(p.Active()));

            // The spent particles are back in the pool.
            system.AddParticles(Vector2.Zero, 1f);
            Assert.True(new HashSet<Particle>(first).SetEquals(system.Started.Skip(6)));
        }

        [Fact]
        public void EachSlotNameReachesItsSystem()
        {
            GameDriver.Start();
            // A level's objects need the level they belong to.
            GameData.LEVEL = new ASLevel();
            LevelData data = new LevelData();
            GameData.LEVEL = null;
            data.Reset();
            ParticleSystem[] systems = data.ParticleSystems;

            Assert.IsType<BloodParticleSystem>(systems[(int)ParticleSystemSlot.Blood]);
            Assert.IsType<ExplosionSmokeParticleSystem>(systems[(int)ParticleSystemSlot.ExplosionSmoke]);
            Assert.IsType<ExplosionParticleSystem>(systems[(int)ParticleSystemSlot.Explosion]);
            Assert.IsType<AmbientSmokePlumeParticleSystem>(systems[(int)ParticleSystemSlot.AmbientSmokePlume]);
            Assert.IsType<ClusterExplosionParticleSystem>(systems[(int)ParticleSystemSlot.ClusterExplosion]);
            Assert.IsType<SmallExplosionParticleSystem>(systems[(int)ParticleSystemSlot.SmallExplosion]);
            Assert.IsType<PlayerTraceParticleSystem>(systems[(int)ParticleSystemSlot.PlayerTrace]);

            // Two smoke plumes: the plain one and the one Reset turns into rising pixels.
            ParticleSystem smoke = systems[(int)ParticleSystemSlot.SmokePlume];
            ParticleSystem pixelSmoke = systems[(int)ParticleSystemSlot.PixelSmokePlume];
            Assert.IsType<SmokePlumeParticleSystem>(smoke);
            Assert.IsType<SmokePlumeParticleSystem>(pixelSmoke);
            Assert.NotSame(ParticlesResource.getInstance.LoadPixel(), smoke.texture_);
            Assert.Same(ParticlesResource.getInstance.LoadPixel(), pixelSmoke.texture_);

            // Three pixel systems: lasting dust, and the short and the larger bursts Reset sets.
            ParticleSystem dust = systems[(int)ParticleSystemSlot.PixelDust];
            ParticleSystem small = systems[(int)ParticleSystemSlot.SmallPixelExplosion];
            ParticleSystem large = systems[(int)ParticleSystemSlot.PixelExplosion];
            Assert.IsType<PixelParticleSystem>(dust);
            Assert.IsType<PixelParticleSystem>(small);
            Assert.IsType<PixelParticleSystem>(large);
            Assert.Equal(2000, dust.minLifetime);
            Assert.Equal(new[] { 30, 40, 500, 1000 }, new[] { small.minNumParticles, small.maxNumParticles, small.minLifetime, small.maxLifetime });
            Assert.Equal(new[] { 30, 60, 1000, 1500 }, new[] { large.minNumParticles, large.maxNumParticles, large.minLifetime, large.maxLifetime });
        }

        [Fact]
        public void ASpriteAnimationAdvancesAtItsRateAndStopsAfterItsFrames()
        {
            // Four frames at 10 frames per second, played once.
            AnimatingSprite sprite = new AnimatingSprite(null);
            sprite.Animations.Add("Anim", new Animation(400, 100, 4, 0, 0, 10, 1));
            sprite.FrameCounter = 4;
            sprite.StartAnimation();

            sprite.Update(Step(50));
            Assert.Equal(0, sprite.CurrentFrameNumber);
            sprite.Update(Step(60));
            Assert.Equal(1, sprite.CurrentFrameNumber);
            sprite.Update(Step(110));
            sprite.Update(Step(110));
            Assert.Equal(3, sprite.CurrentFrameNumber);
            Assert.True(sprite.IsPlaying);

            // The last frame's time is up: it stops there and stays.
            sprite.Update(Step(110));
            Assert.False(sprite.IsPlaying);
            sprite.Update(Step(110));
            Assert.Equal(3, sprite.CurrentFrameNumber);

            // Without a frame count it loops.
            sprite.FrameCounter = 0;
            sprite.StartAnimation();
            for (int i = 0; i < 5; i++)
                sprite.Update(Step(110));
            Assert.True(sprite.IsPlaying);
            Assert.Equal(1, sprite.CurrentFrameNumber);
        }
    }
}
