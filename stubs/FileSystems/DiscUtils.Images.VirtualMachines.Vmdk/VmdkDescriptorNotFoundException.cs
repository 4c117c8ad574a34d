// Stand-in for DiscUtils.Images.VirtualMachines.Vmdk.VmdkDescriptorNotFoundException, from an assembly that cannot be had here.
// The descriptor file of a VMDK extent was not found.
using System;

namespace DiscUtils.Images.VirtualMachines.Vmdk
{
    public class VmdkDescriptorNotFoundException : Exception
    {
        public VmdkDescriptorNotFoundException(string message)
            : base(message)
        {
        }

        public VmdkDescriptorNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
