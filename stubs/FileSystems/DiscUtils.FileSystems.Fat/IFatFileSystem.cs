// Stand-in for DiscUtils.FileSystems.Fat.IFatFileSystem, from an assembly that cannot be had here.
using System;

namespace DiscUtils.FileSystems.Fat
{
    public interface IFatFileSystem { }
}
