// Stand-in for Zaldaro.Io.Filesystems.Api.IThreadSafeFileSystemProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Filesystems.Api
{
    public interface IThreadSafeFileSystemProvider { }
}
