namespace ThirtySevenDaysToDie.Resources
{
    /// <summary>
    /// Bullets contents loader
    /// </summary>
    public class BulletsResource : TextureResource
    {
        /// <summary>
        /// Instance variable
        /// </summary>
        private static BulletsResource instance_;

        /// <summary>
        /// Protected constructor
        /// </summary>
        private BulletsResource() : base("Bullets") { }

        /// <summary>
        /// Returns an instance of this type
        /// </summary>
        public static BulletsResource getInstance
        {
            // Lazily creates the single loader on first access; the null check is not locked, so
            // first access from two threads could build two instances.
            get
            {
                if (instance_ == null)
                    instance_ = new BulletsResource();
                return instance_;
            }
        }
    }
}
