// Stand-in for Zaldaro.Imager.Imaging.IDeviceImager, from an assembly that cannot be had here.
using System;
using Zaldaro.Imager.Devices;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// A way of imaging devices.
    /// </summary>
    public interface IDeviceImager
    {
        IDeviceImagerInfo Info { get; }

        bool Supports(IDevice device);
    }
}
