// Stand-in for Zaldaro.Utilities.Disk.TempFileManager, from an assembly that cannot be had here.
// Creates temporary folders under a base folder (this machine's temporary folder by default)
// and deletes, on Dispose, every one it created that is still there.
using System;
using System.Collections.Generic;
using System.IO;

namespace Zaldaro.Utilities.Disk
{
    /// <summary>
    /// Creates uniquely named temporary folders under a settable base folder and records each one
    /// under a lock; the first Dispose stops further creation and then disposes every recorded
    /// folder outside the lock.
    /// </summary>
    public class TempFileManager : ITempFileManager
    {
        private readonly object _sync = new object();
        private readonly List<TempDirectory> _created = new List<TempDirectory>();
        private string _basePath;
        private bool _disposed;

        public TempFileManager()
            : this(Path.GetTempPath())
        {
        }

        public TempFileManager(string basePath)
        {
            SetBasePath(basePath);
        }

        public void SetBasePath(string basePath)
        {
            if (string.IsNullOrEmpty(basePath))
            {
                throw new ArgumentException("A base folder is needed.", nameof(basePath));
            }

            lock (_sync)
            {
                _basePath = basePath;
            }
        }

        public ITempDirectory CreateDirectory()
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(TempFileManager));
                }

                var directory = new TempDirectory(_basePath);
                _created.Add(directory);
                return directory;
            }
        }

        public void Dispose()
        {
            List<TempDirectory> created;
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
                created = new List<TempDirectory>(_created);
                _created.Clear();
            }

            foreach (var directory in created)
            {
                directory.Dispose();
            }
        }
    }
}
