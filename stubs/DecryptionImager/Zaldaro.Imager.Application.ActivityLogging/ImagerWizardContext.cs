// Stand-in for Zaldaro.Imager.Application.ActivityLogging.ImagerWizardContext, from an assembly that cannot be had here.
using System;
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Imaging;

namespace Zaldaro.Imager.Application.ActivityLogging
{
    /// <summary>
    /// Everything chosen for one imaging: the device, the imaging option, where and under which name
    /// the image goes, and its metadata.
    /// </summary>
    public class ImagerWizardContext : IImagerWizardContext
    {
        public ImagerWizardContext(ImageMetadata imageMetadata)
        {
            ImageMetadata = imageMetadata ?? throw new ArgumentNullException(nameof(imageMetadata));
        }

        public ImageMetadata ImageMetadata { get; }

        public IDevice Device { get; set; }

        public string OutputFolderPath { get; set; }

        public DateTime ImageStartUtc { get; set; }

        public IImagingOption ImagingOption { get; set; }

        public string ImageName { get; set; }
    }
}
