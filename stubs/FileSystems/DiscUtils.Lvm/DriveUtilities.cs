// Stand-in for DiscUtils.Lvm.DriveUtilities, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Lvm
{
    public static class DriveUtilities { }
}
