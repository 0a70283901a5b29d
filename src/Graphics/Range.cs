using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie.Graphics
{
    /// <summary>
    /// Float range with Min and Max; the constructor does not check that min is not above max.
    /// </summary>
    public struct Range
    {

        /// <summary>
        /// The minimum value in the range.
        /// </summary>
        public float Min;

        /// <summary>
        /// The maximum value in the range.
        /// </summary>
        public float Max;


        /// <summary>
        /// Constructs a new range from the given values.
        /// </summary>
        /// <param name="min">The minimum value in the range.</param>
        /// <param name="max">The maximum value in the range.</param>
        public Range(float min, float max)
        {
            this.Min = min;
            this.Max = max;
        }
    }
}
