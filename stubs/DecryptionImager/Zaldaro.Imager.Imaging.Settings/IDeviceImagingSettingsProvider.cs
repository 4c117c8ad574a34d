// Stand-in for Zaldaro.Imager.Imaging.Settings.IDeviceImagingSettingsProvider, from an assembly that cannot be had here.
using System;
using Zaldaro.Imager.Devices;

namespace Zaldaro.Imager.Imaging.Settings
{
    /// <summary>
    /// Gives the default imaging settings and those of one device.
    /// </summary>
    public interface IDeviceImagingSettingsProvider
    {
        IDeviceImagingSettings DefaultSettings { get; }

        IDeviceImagingSettings GetSettings(IDevice device);
    }
}
