// Stand-in for Zaldaro.Imager.Imaging.Settings.IDeviceImagingSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging.Settings
{
    /// <summary>
    /// How a device is imaged.
    /// </summary>
    public interface IDeviceImagingSettings
    {
        bool CleanupDeviceAfterImaging { get; }

        bool ImageHashingEnabled { get; }

        bool ImageSegmentationEnabled { get; }

        long ImageSegmentationSize { get; }

        /// <summary>
        /// The compression name; raw images are not compressed ("None").
        /// </summary>
        string Compression { get; }

        string BackupPassword { get; }
    }
}
