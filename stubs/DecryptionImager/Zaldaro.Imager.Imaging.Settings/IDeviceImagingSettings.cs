// Stand-in for Zaldaro.Imager.Imaging.Settings.IDeviceImagingSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging.Settings
{
    public interface IDeviceImagingSettings { }
}
