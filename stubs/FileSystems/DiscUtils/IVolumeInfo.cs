// Stand-in for DiscUtils.IVolumeInfo, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IVolumeInfo { }
}
