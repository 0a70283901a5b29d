using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Graphics
{
    /// <summary>
    /// A jagged bolt between Source and Destination, reshaped AnimationFramerate times a second
    /// from its descriptor and drawn as one quad per segment with the lightning effects into the
    /// render target the caller has set (lightningRT, shared by all bolts).
    /// </summary>
    public class LightningBolt
    {
        /// <summary>
        /// Glow quads are this many times wider than the bolt.
        /// </summary>
        private const float GLOWWIDTH = 3f;

        public static RenderTarget2D lightningRT;

        /// <summary>
        /// A segment of the shape, laid along the X axis from 0 to length_: X is the distance
        /// along the bolt, Y the distance to its side.
        /// </summary>
        private struct Segment
        {
            public Vector2 Start;
            public Vector2 End;
            public float Width;

            public Segment(Vector2 start, Vector2 end, float width)
            {
                Start = start;
                End = end;
                Width = width;
            }
        }

        private LightningDescriptor descriptor_;
        private Vector3 source_;
        private Vector3 destination_;
        private List<Segment> segments_ = new List<Segment>();
        private float length_;
        private float timer_;
        private LightningVertex[] vertices_;
        private short[] indices_;

        public LightningBolt(Vector3 source, Vector3 destination, LightningDescriptor descriptor)
        {
            source_ = source;
            destination_ = destination;
            descriptor_ = descriptor;

            if (lightningRT == null)
            {
                lightningRT = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);
            }

            Generate();
        }

        public void Update(GameTime time)
        {
            timer_ += (float)time.ElapsedGameTime.TotalSeconds;
            if (timer_ >= 1f / descriptor_.AnimationFramerate)
            {
                timer_ = 0;
                Generate();
            }
        }

        /// <summary>
        /// Splits every segment at a random fraction, moves the split point sideways by up to the
        /// jitter radius and, for JitterAndFork, adds a fork from it that leans forward.
        /// </summary>
        private void Generate()
        {
            length_ = Vector3.Distance(source_, destination_);
            float jitter = descriptor_.JitterDeviationRadius;
            float fork = descriptor_.ForkLengthPercentage / 100f;

            segments_.Clear();
            segments_.Add(new Segment(Vector2.Zero, new Vector2(length_, 0), descriptor_.BaseWidth));

            foreach (LightningSubdivisionOp op in descriptor_.Topology)
            {
                List<Segment> next = new List<Segment>(segments_.Count * 3);
                foreach (Segment s in segments_)
                {
                    Vector2 along = s.End - s.Start;
                    Vector2 forward = Vector2.Normalize(along);
                    Vector2 left = new Vector2(-forward.Y, forward.X);

                    Vector2 split = s.Start
                        + along * GlobalFunctions.RandomBetween(descriptor_.SubdivisionFraction.Min, descriptor_.SubdivisionFraction.Max)
                        + left * GlobalFunctions.RandomBetween(-jitter, jitter);
                    next.Add(new Segment(s.Start, split, s.Width));
                    next.Add(new Segment(split, s.End, s.Width));

                    if (op == LightningSubdivisionOp.JitterAndFork)
                    {
                        Vector2 direction = Vector2.Normalize(
                            forward * (1 + GlobalFunctions.RandomBetween(descriptor_.ForkForwardDeviation.Min, descriptor_.ForkForwardDeviation.Max))
                            + left * GlobalFunctions.RandomBetween(descriptor_.ForkLeftDeviation.Min, descriptor_.ForkLeftDeviation.Max));
                        next.Add(new Segment(split, split + direction * along.Length() * fork, descriptor_.IsWidthDecreasing ? s.Width / 2 : s.Width));
                    }
                }
                segments_ = next;
                jitter *= descriptor_.JitterDecayRate;
                fork *= descriptor_.ForkDecayRate;
            }

            if (vertices_ == null || vertices_.Length != segments_.Count * 4)
            {
                vertices_ = new LightningVertex[segments_.Count * 4];
                indices_ = new short[segments_.Count * 6];
                for (int i = 0; i < segments_.Count; i++)
                {
                    indices_[i * 6] = (short)(i * 4);
                    indices_[i * 6 + 1] = (short)(i * 4 + 1);
                    indices_[i * 6 + 2] = (short)(i * 4 + 2);
                    indices_[i * 6 + 3] = (short)(i * 4 + 2);
                    indices_[i * 6 + 4] = (short)(i * 4 + 1);
                    indices_[i * 6 + 5] = (short)(i * 4 + 3);
                }
            }
        }

        /// <summary>
        /// Draws the bolt, its glow first when enabled. The shape follows Source and Destination
        /// as they are now: along the bolt it is stretched, sideways it keeps its world units.
        /// </summary>
        public void GenerateTexture(GameTime time, ref Matrix world, ref Matrix view, ref Matrix projection)
        {
            Matrix worldViewProjection = world * view * projection;

            if (descriptor_.IsGlowEnabled)
            {
                FillVertices(GLOWWIDTH);
                EffectsResource.GlowEffect.Parameters["WorldViewProjection"].SetValue(worldViewProjection);
                EffectsResource.GlowEffect.Parameters["ExteriorColor"].SetValue(descriptor_.ExteriorColor.ToVector4());
                EffectsResource.GlowEffect.Parameters["GlowIntensity"].SetValue(descriptor_.GlowIntensity);
                EffectsResource.GlowEffect.Techniques[0].Passes[0].Apply();
                DrawSegments();
            }

            FillVertices(1f);
            EffectsResource.LightningDrawEffect.Parameters["WorldViewProjection"].SetValue(worldViewProjection);
            EffectsResource.LightningDrawEffect.Parameters["InteriorColor"].SetValue(descriptor_.InteriorColor.ToVector4());
            EffectsResource.LightningDrawEffect.Parameters["ExteriorColor"].SetValue(descriptor_.ExteriorColor.ToVector4());
            EffectsResource.LightningDrawEffect.Techniques[0].Passes[0].Apply();
            DrawSegments();
        }

        /// <summary>
        /// One quad per segment, widthFactor times its width. ColorGradient.X runs from -1 at one
        /// edge through 0 on the centre line to 1 at the other, Y from 0 to 1 along the segment.
        /// </summary>
        private void FillVertices(float widthFactor)
        {
            Vector2 source = new Vector2(source_.X, source_.Y);
            Vector2 axis = new Vector2(destination_.X, destination_.Y) - source;
            Vector2 side = Vector2.Normalize(new Vector2(-axis.Y, axis.X));
            float stretch = 1f / length_;

            for (int i = 0; i < segments_.Count; i++)
            {
                Segment s = segments_[i];
                Vector2 a = source + axis * (s.Start.X * stretch) + side * s.Start.Y;
                Vector2 b = source + axis * (s.End.X * stretch) + side * s.End.Y;
                Vector2 across = Vector2.Normalize(new Vector2(a.Y - b.Y, b.X - a.X)) * (s.Width * widthFactor / 2);

                SetVertex(i * 4, a - across, new Vector2(0, 0), new Vector2(-1, 0));
                SetVertex(i * 4 + 1, a + across, new Vector2(1, 0), new Vector2(1, 0));
                SetVertex(i * 4 + 2, b - across, new Vector2(0, 1), new Vector2(-1, 1));
                SetVertex(i * 4 + 3, b + across, new Vector2(1, 1), new Vector2(1, 1));
            }
        }

        private void SetVertex(int index, Vector2 position, Vector2 textureCoordinates, Vector2 colorGradient)
        {
            vertices_[index].Position = new Vector3(position, source_.Z);
            vertices_[index].TextureCoordinates = textureCoordinates;
            vertices_[index].ColorGradient = colorGradient;
        }

        private void DrawSegments()
        {
            GlobalData.GraphicsDevice.DrawUserIndexedPrimitives<LightningVertex>(PrimitiveType.TriangleList, vertices_, 0, vertices_.Length, indices_, 0, segments_.Count * 2);
        }

        public static Texture2D LightningTexture
        {
            get { return lightningRT; }
        }

        public LightningDescriptor LightningDescriptor
        {
            get { return descriptor_; }
        }

        public Vector3 Source
        {
            get { return source_; }
            set { source_ = value; }
        }

        public Vector3 Destination
        {
            get { return destination_; }
            set { destination_ = value; }
        }
    }
}
