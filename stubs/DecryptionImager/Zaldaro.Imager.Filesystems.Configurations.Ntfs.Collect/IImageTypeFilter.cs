// Stand-in for Zaldaro.Imager.Filesystems.Configurations.Ntfs.Collect.IImageTypeFilter, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Imaging;

namespace Zaldaro.Imager.Filesystems.Configurations.Ntfs.Collect
{
    /// <summary>
    /// Gives the imaging options that apply to a device.
    /// </summary>
    public interface IImageTypeFilter
    {
        IEnumerable<IImagingOption> FilterImagerOptions(IDevice device);
    }
}
