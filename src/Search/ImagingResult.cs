/*
 * Immutable result of an image acquisition: a success message, the paths of the output images and
 * an optional verification summary.
 */
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Common.Interfaces;
using Zaldaro.Contracts;


namespace Zaldaro.Engine.Common.Search
{
    public sealed class ImagingResult : IImagingResult
    {
        public ImagingResult(AcquireSuccessMessage message, IEnumerable<string> outputImages, IVerifiedImageSummary verifiedImageSummary)
        {            
            Message = message;
            // ToArray takes a snapshot of the paths, and a null sequence throws here.
            OutputImages = outputImages.ToArray();
            VerifiedImageSummary = verifiedImageSummary;
        }

        /// <summary>
        /// A result carrying only a message, with no images and a null summary.
        /// </summary>
        public ImagingResult(AcquireSuccessMessage message) : this(message, Enumerable.Empty<string>(), null)
        {
        }

        public AcquireSuccessMessage Message { get; }

        public IReadOnlyCollection<string> OutputImages { get; }

        public IVerifiedImageSummary VerifiedImageSummary { get; }
    }
}
