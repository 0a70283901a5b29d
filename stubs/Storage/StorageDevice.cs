// Stand-in for Microsoft.Xna.Framework.Storage.StorageDevice (XNA 4.0), the Xbox storage device,
// which MonoGame does not have. The one device is a folder of this machine: the folder named by the
// environment variable XNA_STORAGE_ROOT if set, else <local application data>/<program name>. Each
// container is a subfolder of it. No selector screen is shown: the device is chosen at once.
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string root_;

        private StorageDevice(string root)
        {
            root_ = root;
        }

        /// <summary>
        /// True while the device's folder is there.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(root_); }
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Complete(new StorageResult(state, null), callback);
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowSelector(callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    Assembly.GetEntryAssembly().GetName().Name);
            Directory.CreateDirectory(root);
            return new StorageDevice(root);
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Complete(new StorageResult(state, displayName), callback);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            string path = Path.Combine(root_, ((StorageResult)result).ContainerName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }

        private static IAsyncResult Complete(StorageResult result, AsyncCallback callback)
        {
            if (callback != null)
                callback(result);
            return result;
        }

        /// <summary>
        /// Every call here finishes before it returns, so its result is complete from the start.
        /// </summary>
        private sealed class StorageResult : IAsyncResult
        {
            public StorageResult(object state, string containerName)
            {
                AsyncState = state;
                ContainerName = containerName;
                AsyncWaitHandle = new ManualResetEvent(true);
            }

            public string ContainerName { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get; private set; }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
