// Stand-in for DiscUtils.FileSystems.Ntfs.INtfsFileSystem, from an assembly that cannot be had here.
using System;

namespace DiscUtils.FileSystems.Ntfs
{
    public interface INtfsFileSystem { }
}
