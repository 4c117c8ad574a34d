// Stand-in for DiscUtils.ILogicalImageFileSystemFactory, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface ILogicalImageFileSystemFactory { }
}
