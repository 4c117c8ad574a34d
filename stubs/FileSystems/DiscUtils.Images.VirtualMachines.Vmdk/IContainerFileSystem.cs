// Stand-in for DiscUtils.Images.VirtualMachines.Vmdk.IContainerFileSystem, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Images.VirtualMachines.Vmdk
{
    public interface IContainerFileSystem { }
}
