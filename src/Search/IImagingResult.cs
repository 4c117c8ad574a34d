/*
 * Declares what one imaging run returns: a success message, the output image paths and a verified
 * image summary.
 */
using System.Collections.Generic;
using Zaldaro.Common.Interfaces;

namespace Zaldaro.Engine.Common.Search
{
	public interface IImagingResult
	{
		AcquireSuccessMessage Message { get; }

		IReadOnlyCollection<string> OutputImages { get; }

		IVerifiedImageSummary VerifiedImageSummary { get; }
	}
}
