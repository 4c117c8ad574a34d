// Stand-in for Zaldaro.Imager.Application.Imaging.IImagerWizardContext, from an assembly that cannot be had here.
using System;
using Zaldaro.Imager.Application.ActivityLogging;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Imaging;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// The choices of one imaging run.
    /// </summary>
    public interface IImagerWizardContext
    {
        IDevice Device { get; }

        IImagingOption ImagingOption { get; }

        ImageMetadata ImageMetadata { get; }

        /// <summary>
        /// The folder the image files are written to.
        /// </summary>
        string OutputFolderPath { get; }

        /// <summary>
        /// The image's file name without extension.
        /// </summary>
        string ImageName { get; }
    }
}
