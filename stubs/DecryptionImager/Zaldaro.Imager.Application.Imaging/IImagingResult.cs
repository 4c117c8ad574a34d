// Stand-in for Zaldaro.Imager.Application.Imaging.IImagingResult, from an assembly that cannot be had here.
using System;
using Zaldaro.Common.Interfaces;
using Zaldaro.Imager.Imaging;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// The outcome of an imaging run: the image files, their verification, or the exception that
    /// stopped it.
    /// </summary>
    public interface IImagingResult
    {
        Exception Exception { get; }

        ImageSegmentMapping ImageSegmentMapping { get; }

        IVerifiedImageSummary VerifiedImageSummary { get; }
    }
}
