// Stand-in for DiscUtils.IFileSystem, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IFileSystem { }
}
