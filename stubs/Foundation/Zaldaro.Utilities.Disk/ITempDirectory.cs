// Stand-in for Zaldaro.Utilities.Disk.ITempDirectory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Disk
{
    /// <summary>A temporary folder, deleted with its content on Dispose.</summary>
    public interface ITempDirectory : IDisposable
    {
        string DirectoryPath { get; }
    }
}
