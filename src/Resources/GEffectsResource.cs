/*
 * Keeps one shared texture resource for the "GEffects" asset group. getInstance creates it on
 * first access and returns that same object on every later call.
 */
using ThirtySevenDaysToDie;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Objects;

namespace ThirtySevenDaysToDie.Resources
{
    public class GEffectsResource : TextureResource
    {
        private static GEffectsResource instance_;

        /// <summary>
        /// The constructor is private, so the only instance comes from getInstance.
        /// </summary>
        private GEffectsResource()
            : base("GEffects")
        {
        }

        public static GEffectsResource getInstance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new GEffectsResource();
                }

                return instance_;
            }
        }

    }
}
