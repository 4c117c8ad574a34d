// Stand-in for DiscUtils.IDirectory, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IDirectory { }
}
