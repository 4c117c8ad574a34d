// Stand-in for DiscUtils.Images.VirtualMachines.Vmdk.VmdkFilenameHelper, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Images.VirtualMachines.Vmdk
{
    public static class VmdkFilenameHelper { }
}
