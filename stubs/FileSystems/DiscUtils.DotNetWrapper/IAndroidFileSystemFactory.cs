// Stand-in for DiscUtils.DotNetWrapper.IAndroidFileSystemFactory, from an assembly that cannot be had here.
using System;

namespace DiscUtils.DotNetWrapper
{
    public interface IAndroidFileSystemFactory { }
}
