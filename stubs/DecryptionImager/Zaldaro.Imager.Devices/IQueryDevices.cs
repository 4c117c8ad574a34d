// Stand-in for Zaldaro.Imager.Devices.IQueryDevices, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Devices
{
    public interface IQueryDevices { }
}
