// Stand-in for DiscUtils.DriveUtilities.ILvmLogicalVolumeInfo, from an assembly that cannot be had here.
using System;

namespace DiscUtils.DriveUtilities
{
    public interface ILvmLogicalVolumeInfo { }
}
