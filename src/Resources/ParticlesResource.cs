/*
 * Supplies a one-pixel white texture through a lazily created single instance. The texture is
 * created on first request and cached in the shared DATA table under the key "PIXEL".
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie.Resources
{
    public class ParticlesResource : TextureResource
    {
        #region Singleton Pattern

        private static ParticlesResource instance_;

        public static ParticlesResource getInstance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new ParticlesResource();
                }
                return instance_;
            }
        }

        #endregion

        private ParticlesResource()
            : base("Particles")
        {
        }

        #region API

        public Texture2D LoadPixel()
        {
            String key = "PIXEL";
            if (DATA.ContainsKey(key))
                return DATA[key][key];

            // Needs GlobalData.GraphicsDevice to exist; later calls return the cached texture
            // instead of creating another one.
            Texture2D tex = new Texture2D(GlobalData.GraphicsDevice, 1, 1);
            tex.SetData<Color>(new Color[] { Color.White });

            // Stored as a nested entry so the lookup above, DATA[key][key], finds it.
            DATA.Add("PIXEL", new Image<string, Texture2D>());
            DATA["PIXEL"].Add("PIXEL", tex);

            return tex;
        }
        #endregion
    }
}
