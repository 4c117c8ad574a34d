// Stand-in for Zaldaro.Imager.Imaging.IDeviceImagerRunnerFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging
{
    public interface IDeviceImagerRunnerFactory { }
}
