// Stand-in for Zaldaro.Imager.Application.Imaging.ImagingOptionChangedTriggerSource, from an assembly that cannot be had here.
using System;
using Zaldaro.Imager.Imaging;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// Keeps the current imaging option and raises ImagingOptionChanged when it is set.
    /// </summary>
    public sealed class ImagingOptionChangedTriggerSource : IImagingOptionChangedTriggerSource
    {
        public event EventHandler<IImagingOption> ImagingOptionChanged;

        public IImagingOption CurrentImagingOption { get; private set; }

        public void ChangeImagingOption(IImagingOption imagingOption)
        {
            CurrentImagingOption = imagingOption;
            ImagingOptionChanged?.Invoke(this, imagingOption);
        }
    }
}
