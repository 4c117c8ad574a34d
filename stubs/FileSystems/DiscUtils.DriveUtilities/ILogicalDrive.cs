// Stand-in for DiscUtils.DriveUtilities.ILogicalDrive, from an assembly that cannot be had here.
using System;

namespace DiscUtils.DriveUtilities
{
    public interface ILogicalDrive { }
}
