// Stand-in for Zaldaro.Imager.Imaging.IImagingOption, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// An imaging choice offered for a device: which imager to use.
    /// </summary>
    public interface IImagingOption
    {
        IDeviceImager DeviceImager { get; }

        IDeviceImagerInfo DeviceImagerInfo { get; }
    }
}
