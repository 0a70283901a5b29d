/*
 * A ContentManager that resolves each asset name against three roots. It tries the common root
 * first, and when that load throws, it retries under the HiDef or Reach root depending on whether
 * the graphics adapter supports the HiDef profile. The device service is looked up lazily, and the
 * profile answer is cached after the first query.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace multipleProfileTarget
{
    class ContentManager2 : ContentManager
    {
        String commonAssetRoot;
        String hiDefAssetRoot;
        String reachAssetRoot;
        IGraphicsDeviceService graphicsDeviceService;
        bool? usingHiDeffDevice = null;

        public String CommonAssetRoot
        {
            get
            {
                return this.commonAssetRoot;
            }
        }

        public String HiDefAssetRoot
        {
            get
            {
                return this.hiDefAssetRoot;
            }
        }

        public String ReachAssetRoot
        {
            get
            {
                return this.reachAssetRoot;
            }
        }

        /// <summary>
        /// Throws when no IGraphicsDeviceService is registered. The nullable field holds null until
        /// the adapter has been asked once.
        /// </summary>
        public bool IsHiDef
        {
            get
            {
                if (this.graphicsDeviceService == null)
                {
                    this.graphicsDeviceService = this.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                    if (this.graphicsDeviceService == null) { throw new Exception("No GraphicDevice available!!!"); }
                }

                if (this.usingHiDeffDevice == null)
                {
                    this.usingHiDeffDevice = this.graphicsDeviceService.GraphicsDevice.Adapter.IsProfileSupported(GraphicsProfile.HiDef);
                }

                return this.usingHiDeffDevice == true;
            }
        }

        /// <summary>
        /// The roots are stored as given. Load inserts a backslash between root and asset name, so
        /// a root should not end in a separator.
        /// </summary>
        public ContentManager2(IServiceProvider services, String commonAssetRoot, String hiDefAssetRoot, String reachAssetRoot)
            : base(services)
        {
            this.commonAssetRoot = commonAssetRoot;
            this.hiDefAssetRoot = hiDefAssetRoot;
            this.reachAssetRoot = reachAssetRoot;
        }

        /// <summary>
        /// The untyped catch treats any failure under the common root as a miss. An asset found
        /// there wins over a profile-specific copy with the same name, and an error from the
        /// fallback load propagates to the caller.
        /// </summary>
        public override T Load<T>(string assetName)
        {
            try
            {
                return base.Load<T>(this.commonAssetRoot + "\\" + assetName);
            }
            catch
            {
                if (this.IsHiDef)
                {
                    return base.Load<T>(this.hiDefAssetRoot + "\\" + assetName);
                }
                else
                {
                    return base.Load<T>(this.reachAssetRoot + "\\" + assetName);
                }
            }
        }
    }
}
