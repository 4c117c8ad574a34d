// Stand-in for Zaldaro.Imager.Imaging.Settings.IDeviceImagingSettingsProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging.Settings
{
    public interface IDeviceImagingSettingsProvider { }
}
