// Stand-in for DiscUtils.Images.VirtualMachines.Vmdk.NotLicensedException, from an assembly that cannot be had here.
// The image format needs a licence, which is never held here.
using System;

namespace DiscUtils.Images.VirtualMachines.Vmdk
{
    public class NotLicensedException : Exception
    {
        public NotLicensedException(string message)
            : base(message)
        {
        }

        public NotLicensedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
