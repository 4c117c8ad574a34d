// Stand-in for Zaldaro.Artifacts.Features.Api.Memory.ThreadSafeFileSystemProvider, from an assembly that cannot be had here.
// Hands one file system to many worker threads, one caller at a time.
using System;
using DiscUtils;
using Zaldaro.Io.Filesystems.Api;

namespace Zaldaro.Artifacts.Features.Api.Memory
{
    public class ThreadSafeFileSystemProvider : IThreadSafeFileSystemProvider
    {
        private readonly object _lock = new object();
        private readonly IFileSystem _fileSystem;

        public ThreadSafeFileSystemProvider(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        /// <summary>Runs the function on the file system under the provider's lock.</summary>
        public T Use<T>(Func<IFileSystem, T> use)
        {
            lock (_lock)
            {
                return use(_fileSystem);
            }
        }
    }
}
