// Stand-in for Zaldaro.Imager.Devices.Plugins.Drive.Components.IDeviceComponentMutator, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Imager.Devices.Plugins.Drive.Components
{
    /// <summary>
    /// Gives a device whose components to image are the given ones.
    /// </summary>
    public interface IDeviceComponentMutator
    {
        IDevice MutateComponents(IDevice device, IEnumerable<IDeviceComponent> components);
    }
}
