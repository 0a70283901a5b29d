/*
 * Keeps a single, lazily created texture cache for the "Bosses" resource list. The private
 * constructor means getInstance is the only way to reach it.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Resources
{
    public class BossesResource : TextureResource
    {
        static private BossesResource instance_;
        
        private BossesResource() : base("Bosses")
        {
        }
        
        public static BossesResource getInstance
        {
            get
            {
                if (instance_ == null) 
                { 
                    instance_ = new BossesResource();
                }
                return instance_;
            }
        }
    }
}
