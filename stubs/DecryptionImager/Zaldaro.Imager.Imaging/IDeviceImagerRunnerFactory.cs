// Stand-in for Zaldaro.Imager.Imaging.IDeviceImagerRunnerFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// Makes the runner that does the imaging of an imager.
    /// </summary>
    public interface IDeviceImagerRunnerFactory
    {
        IImagingRunner Create(IDeviceImager deviceImager);
    }
}
