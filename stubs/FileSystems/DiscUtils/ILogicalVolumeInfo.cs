// Stand-in for DiscUtils.ILogicalVolumeInfo, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface ILogicalVolumeInfo { }
}
