// Stand-in for DiscUtils.DotNetWrapper.NativeFileSystem, from an assembly that cannot be had here.
using System;

namespace DiscUtils.DotNetWrapper
{
    public class NativeFileSystem { }
}
