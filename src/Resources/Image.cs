using System.Collections.Generic;

namespace ThirtySevenDaysToDie.Resources
{
    /// <summary>
    /// The images of one loaded asset by image name, with how many users hold the asset. A new
    /// group counts its first user.
    /// </summary>
    public class Image<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public int UsedCount = 1;
    }
}
