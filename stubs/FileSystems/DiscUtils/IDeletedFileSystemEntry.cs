// Stand-in for DiscUtils.IDeletedFileSystemEntry, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IDeletedFileSystemEntry { }
}
