// Stand-in for DiscUtils.Lvm.ILvmLogicalVolumeInfo, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Lvm
{
    public interface ILvmLogicalVolumeInfo { }
}
