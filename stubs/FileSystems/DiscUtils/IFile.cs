// Stand-in for DiscUtils.IFile, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IFile { }
}
