// Stand-in for Zaldaro.Imager.Devices.IDevice, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;

namespace Zaldaro.Imager.Devices
{
    /// <summary>
    /// A device to image. Here a device is a file or folder of this machine, named by its path.
    /// </summary>
    public interface IDevice
    {
        string Name { get; }

        /// <summary>
        /// Parts of the device chosen for imaging; empty means the whole device.
        /// </summary>
        IReadOnlyCollection<IDeviceComponent> Components { get; }
    }
}
