// Stand-in for Zaldaro.Utilities.Disk.TempDirectory, from an assembly that cannot be had here.
// Creates a new, uniquely named folder and deletes it, with everything in it, on Dispose.
using System;
using System.Diagnostics;
using System.IO;

namespace Zaldaro.Utilities.Disk
{
    public class TempDirectory : ITempDirectory
    {
        private bool _disposed;

        /// <summary>A new folder under this machine's temporary folder.</summary>
        public TempDirectory()
            : this(Path.GetTempPath())
        {
        }

        /// <summary>A new folder under the given parent folder, which is created if missing.</summary>
        internal TempDirectory(string parentDirectory)
        {
            if (string.IsNullOrEmpty(parentDirectory))
            {
                throw new ArgumentException("A parent folder is needed.", nameof(parentDirectory));
            }

            DirectoryPath = Path.Combine(parentDirectory, "tmp_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DirectoryPath);
        }

        public string DirectoryPath { get; }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            try
            {
                if (Directory.Exists(DirectoryPath))
                {
                    Directory.Delete(DirectoryPath, true);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // A file still open elsewhere keeps the folder; it is left behind, not fatal.
                Trace.TraceWarning("Could not delete temporary folder {0}: {1}", DirectoryPath, e.Message);
            }
        }
    }
}
