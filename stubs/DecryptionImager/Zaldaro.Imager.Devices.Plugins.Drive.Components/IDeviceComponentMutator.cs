// Stand-in for Zaldaro.Imager.Devices.Plugins.Drive.Components.IDeviceComponentMutator, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Devices.Plugins.Drive.Components
{
    public interface IDeviceComponentMutator { }
}
