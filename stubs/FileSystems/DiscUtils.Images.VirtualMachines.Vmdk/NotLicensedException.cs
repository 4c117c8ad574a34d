// Stand-in for DiscUtils.Images.VirtualMachines.Vmdk.NotLicensedException, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Images.VirtualMachines.Vmdk
{
    public class NotLicensedException : Exception { }
}
