/*
 * Shares one lazily created texture resource for the "Unlockables" set. The constructor is
 * private, so getInstance is the only access. It builds the instance on first use and returns that
 * same object afterwards.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ThirtySevenDaysToDie.Resources
{
    public class UnlockablesResource : TextureResource
    {
        #region Instance
        static UnlockablesResource instance_;

        UnlockablesResource()
            : base("Unlockables")
        {
        }

        public static UnlockablesResource getInstance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new UnlockablesResource();
                }
                return instance_;
            }
        }
        #endregion // Instance
    }
}
