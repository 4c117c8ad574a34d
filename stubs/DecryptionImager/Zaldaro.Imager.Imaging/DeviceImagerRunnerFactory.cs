// Stand-in for Zaldaro.Imager.Imaging.DeviceImagerRunnerFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// Both imagers here write raw images, so both get the raw imaging runner.
    /// </summary>
    public sealed class DeviceImagerRunnerFactory : IDeviceImagerRunnerFactory
    {
        public IImagingRunner Create(IDeviceImager deviceImager)
        {
            switch (deviceImager)
            {
                case RawDeviceImager _:
                case FilesAndFoldersDeviceImager _:
                    return new RawImagingRunner();
                case null:
                    throw new ArgumentNullException(nameof(deviceImager));
                default:
                    throw new NotSupportedException($"No imaging runner for the imager {deviceImager.Info?.Name}.");
            }
        }
    }
}
