// Stand-in for DiscUtils.DriveUtilities.IPhysicalDrive, from an assembly that cannot be had here.
using System;

namespace DiscUtils.DriveUtilities
{
    public interface IPhysicalDrive { }
}
