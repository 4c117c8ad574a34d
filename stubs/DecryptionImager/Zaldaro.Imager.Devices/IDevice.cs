// Stand-in for Zaldaro.Imager.Devices.IDevice, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Devices
{
    public interface IDevice { }
}
