// Stand-in for Zaldaro.Imager.Devices.Plugins.Drive.Components.DeviceComponentMutator, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Imager.Devices.Plugins.Drive.Components
{
    /// <summary>
    /// Makes a new local device with the same path and the given components.
    /// </summary>
    public sealed class DeviceComponentMutator : IDeviceComponentMutator
    {
        public IDevice MutateComponents(IDevice device, IEnumerable<IDeviceComponent> components)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            return new LocalDevice(device.Name, components);
        }
    }
}
