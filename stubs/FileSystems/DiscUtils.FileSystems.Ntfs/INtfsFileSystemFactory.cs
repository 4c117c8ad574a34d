// Stand-in for DiscUtils.FileSystems.Ntfs.INtfsFileSystemFactory, from an assembly that cannot be had here.
using System;

namespace DiscUtils.FileSystems.Ntfs
{
    public interface INtfsFileSystemFactory { }
}
