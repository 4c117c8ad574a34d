// Stand-in for DiscUtils.IFileSystemEntry, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IFileSystemEntry { }
}
