// Stand-in for Zaldaro.Imager.Imaging.Settings.DeviceImagingSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging.Settings
{
    /// <summary>
    /// Plain imaging settings: hashing on, no segmentation, no compression, no cleanup.
    /// </summary>
    public sealed class DeviceImagingSettings : IDeviceImagingSettings
    {
        public bool CleanupDeviceAfterImaging { get; set; }

        public bool ImageHashingEnabled { get; set; } = true;

        public bool ImageSegmentationEnabled { get; set; }

        public long ImageSegmentationSize { get; set; }

        public string Compression { get; set; } = "None";

        public string BackupPassword { get; set; }
    }
}
