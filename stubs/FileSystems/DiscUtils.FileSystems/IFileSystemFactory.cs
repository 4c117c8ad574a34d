// Stand-in for DiscUtils.FileSystems.IFileSystemFactory, from an assembly that cannot be had here.
using System;

namespace DiscUtils.FileSystems
{
    public interface IFileSystemFactory { }
}
