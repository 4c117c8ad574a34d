// Stand-in for Zaldaro.Imager.Imaging.RawDeviceImager, from an assembly that cannot be had here.
using System;
using System.IO;
using Zaldaro.Imager.Devices;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// Images a whole file or folder of this machine into a raw image.
    /// </summary>
    public sealed class RawDeviceImager : IDeviceImager
    {
        public IDeviceImagerInfo Info { get; } = new DeviceImagerInfo("Raw", "Raw image (dd)");

        public bool Supports(IDevice device)
        {
            return device != null && (File.Exists(device.Name) || Directory.Exists(device.Name));
        }
    }
}
