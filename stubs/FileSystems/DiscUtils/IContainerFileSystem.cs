// Stand-in for DiscUtils.IContainerFileSystem, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IContainerFileSystem { }
}
