// Stand-in for Zaldaro.Imager.Imaging.IImagingRunner, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Threading;
using Zaldaro.Imager.Devices;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// Writes the image of a device into a folder and gives each image file with the hashes of the
    /// data written to it.
    /// </summary>
    public interface IImagingRunner
    {
        IReadOnlyList<WrittenImage> WriteImage(IDevice device, string outputFolder, string imageName, CancellationToken cancellationToken);
    }
}
