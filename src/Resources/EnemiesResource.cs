/*
 * Single shared texture resource for the "Enemies" assets, created on first access through
 * getInstance and then reused.
 */
namespace ThirtySevenDaysToDie.Resources
{
    public class EnemiesResource : TextureResource
    {
        private static EnemiesResource instance_;

        /// <summary>
        /// The private constructor keeps getInstance as the only way to get an instance.
        /// </summary>
        private EnemiesResource() : base("Enemies")
        {
        }

        public static EnemiesResource getInstance{
            get
            {
                if (instance_ == null)
                {
                    instance_ = new EnemiesResource();
                }
                return instance_;
            }
        }

    }
}
