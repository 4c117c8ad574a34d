// Stand-in for Zaldaro.Imager.Application.Imaging.IImagingOptionChangedTriggerSource, from an assembly that cannot be had here.
using System;
using Zaldaro.Imager.Imaging;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// Announces the imaging option about to be used.
    /// </summary>
    public interface IImagingOptionChangedTriggerSource
    {
        void ChangeImagingOption(IImagingOption imagingOption);
    }
}
