// Stand-in for Microsoft.Xna.Framework.Storage.StorageContainer (XNA 4.0), which MonoGame does not
// have: a container is a folder of this machine (see StorageDevice), and its files are plain files
// in it, read and written at once.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        private readonly string path_;

        internal StorageContainer(string path)
        {
            path_ = path;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(path_, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(path_, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(path_, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(path_, file));
        }

        /// <summary>
        /// Names of the container's files matching the pattern (* and ?), without the folder.
        /// </summary>
        public string[] GetFileNames(string searchPattern)
        {
            string[] files = Directory.GetFiles(path_, searchPattern);
            for (int i = 0; i < files.Length; i++)
                files[i] = Path.GetFileName(files[i]);
            return files;
        }

        /// <summary>
        /// Files are written through as their streams close, so nothing is left to commit.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
