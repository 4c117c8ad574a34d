// Stand-in for Zaldaro.Imager.Devices.Plugins.Drive.Components.IDeviceComponent, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Devices.Plugins.Drive.Components
{
    /// <summary>
    /// A part of a device chosen for imaging.
    /// </summary>
    public interface IDeviceComponent
    {
    }
}
