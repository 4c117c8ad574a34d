// Stand-in for Zaldaro.Imager.Imaging.FilesAndFoldersDeviceImager, from an assembly that cannot be had here.
using System;
using System.IO;
using Zaldaro.Imager.Devices;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// Images chosen files and folders of a folder device ("F&amp;F") into a raw image holding a FAT
    /// file system.
    /// </summary>
    public sealed class FilesAndFoldersDeviceImager : IDeviceImager
    {
        public IDeviceImagerInfo Info { get; } = new DeviceImagerInfo("F&F", "Files and folders");

        public bool Supports(IDevice device)
        {
            return device != null && Directory.Exists(device.Name);
        }
    }
}
