// Stand-in for Zaldaro.Imager.Filesystems.Configurations.Ntfs.Collect.ImageTypeFilter, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Imaging;

namespace Zaldaro.Imager.Filesystems.Configurations.Ntfs.Collect
{
    /// <summary>
    /// Offers an imaging option for each imager that supports the device.
    /// </summary>
    public sealed class ImageTypeFilter : IImageTypeFilter
    {
        private readonly IReadOnlyList<IDeviceImager> _imagers;

        public ImageTypeFilter()
            : this(new IDeviceImager[] { new RawDeviceImager(), new FilesAndFoldersDeviceImager() })
        {
        }

        public ImageTypeFilter(IEnumerable<IDeviceImager> imagers)
        {
            _imagers = imagers.ToList();
        }

        public IEnumerable<IImagingOption> FilterImagerOptions(IDevice device)
        {
            return _imagers.Where(i => i.Supports(device)).Select(i => (IImagingOption)new ImagingOption(i)).ToList();
        }
    }
}
