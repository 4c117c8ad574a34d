// Stand-in for DiscUtils.IFileSystem, from an assembly that cannot be had here.
// A readable file system: paths are relative to its root, with FilePathSeparator between names.
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DiscUtils.Reporting;
using Zaldaro.Utilities.Monads;

namespace DiscUtils
{
    public interface IFileSystem
    {
        string FriendlyName { get; }

        string VolumeLabel { get; }

        char FilePathSeparator { get; }

        long ClusterSize { get; }

        IDirectory Root { get; }

        /// <summary>Prepares the file system for searching (a no-op where nothing is to be read first).</summary>
        void Initialize(IOptional<IDiscUtilsReporter> reporter, CancellationToken cancellationToken);

        bool Exists(string path);

        bool FileExists(string path);

        bool DirectoryExists(string path);

        FileAttributes GetAttributes(string path);

        IEnumerable<string> GetDirectories(string path);

        IEnumerable<string> GetFiles(string path, string searchPattern);

        IFile GetFile(string path);

        bool TryGetFile(string path, out IFile file);

        IDirectory GetDirectory(string path);

        /// <summary>Byte offset, within the volume, of a cluster number.</summary>
        long GetClusterByteOffset(long cluster);

        /// <summary>True when the file system keeps source paths of its own for its files (then GetSourcePathForFile maps to them).</summary>
        bool HasSourcePaths { get; }

        /// <summary>Where a file of this file system comes from, as a path to show; the path itself if nothing better.</summary>
        string GetSourcePathForFile(string path);

        /// <summary>The file or directory at a path, or null.</summary>
        IFileSystemEntry GetEntry(string path);

        /// <summary>A path made fit to show: one separator style, no doubled separators.</summary>
        string Beautify(string path);
    }
}
