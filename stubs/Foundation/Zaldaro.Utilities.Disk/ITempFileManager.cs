// Stand-in for Zaldaro.Utilities.Disk.ITempFileManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Disk
{
    /// <summary>Hands out temporary folders under a base folder; Dispose deletes those still there.</summary>
    public interface ITempFileManager : IDisposable
    {
        /// <summary>Sets the folder that later temporary folders are created under.</summary>
        void SetBasePath(string basePath);

        /// <summary>A new temporary folder under the base folder.</summary>
        ITempDirectory CreateDirectory();
    }
}
