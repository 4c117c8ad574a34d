// Stand-in for Zaldaro.Imager.Imaging.ImagingOption, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// An imaging option for one imager.
    /// </summary>
    public sealed class ImagingOption : IImagingOption
    {
        public ImagingOption(IDeviceImager deviceImager)
        {
            DeviceImager = deviceImager ?? throw new ArgumentNullException(nameof(deviceImager));
        }

        public IDeviceImager DeviceImager { get; }

        public IDeviceImagerInfo DeviceImagerInfo => DeviceImager.Info;

        public override string ToString() => DeviceImagerInfo.Name;
    }
}
