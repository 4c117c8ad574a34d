// Stand-in for Zaldaro.Imager.Application.Imaging.DeviceImagingResult, from an assembly that cannot be had here.
using System;
using System.Linq;
using Zaldaro.Common.Interfaces;
using Zaldaro.Imager.Imaging;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// Plain imaging outcome.
    /// </summary>
    public sealed class DeviceImagingResult : IImagingResult
    {
        public DeviceImagingResult(ImageSegmentMapping imageSegmentMapping, IVerifiedImageSummary verifiedImageSummary)
        {
            ImageSegmentMapping = imageSegmentMapping;
            VerifiedImageSummary = verifiedImageSummary;
        }

        public DeviceImagingResult(Exception exception)
        {
            Exception = exception;
            ImageSegmentMapping = new ImageSegmentMapping(Enumerable.Empty<string>());
        }

        public Exception Exception { get; }

        public ImageSegmentMapping ImageSegmentMapping { get; }

        public IVerifiedImageSummary VerifiedImageSummary { get; }
    }
}
