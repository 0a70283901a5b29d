using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie.Graphics
{
    /// <summary>
    /// How a LightningBolt is shaped and coloured. Each Topology step splits every segment once;
    /// distances (widths, jitter) are in world units, ForkLengthPercentage in percent of the
    /// segment split, and the decay rates scale jitter and fork length at every step.
    /// </summary>
    public class LightningDescriptor
    {
        public List<LightningSubdivisionOp> Topology = new List<LightningSubdivisionOp>();
        public Range SubdivisionFraction = new Range(0.45f, 0.55f);
        public float JitterDeviationRadius = 10f;
        public float JitterDecayRate = 1f;
        public Range ForkForwardDeviation = new Range(-1f, 1f);
        public Range ForkLeftDeviation = new Range(-1f, 1f);
        public float ForkLengthPercentage = 50f;
        public float ForkDecayRate = 0.5f;
        public float BaseWidth = 1f;
        public bool IsWidthDecreasing = true;
        public Color InteriorColor = Color.White;
        public Color ExteriorColor = Color.White;
        public bool IsGlowEnabled = true;
        public float GlowIntensity = 1f;
        /// <summary>
        /// New bolt shapes per second.
        /// </summary>
        public float AnimationFramerate = 15f;

        public LightningDescriptor()
        {
        }

        /// <summary>
        /// A copy with its own topology list.
        /// </summary>
        public LightningDescriptor(LightningDescriptor other)
        {
            Topology = new List<LightningSubdivisionOp>(other.Topology);
            SubdivisionFraction = other.SubdivisionFraction;
            JitterDeviationRadius = other.JitterDeviationRadius;
            JitterDecayRate = other.JitterDecayRate;
            ForkForwardDeviation = other.ForkForwardDeviation;
            ForkLeftDeviation = other.ForkLeftDeviation;
            ForkLengthPercentage = other.ForkLengthPercentage;
            ForkDecayRate = other.ForkDecayRate;
            BaseWidth = other.BaseWidth;
            IsWidthDecreasing = other.IsWidthDecreasing;
            InteriorColor = other.InteriorColor;
            ExteriorColor = other.ExteriorColor;
            IsGlowEnabled = other.IsGlowEnabled;
            GlowIntensity = other.GlowIntensity;
            AnimationFramerate = other.AnimationFramerate;
        }
    }
}
