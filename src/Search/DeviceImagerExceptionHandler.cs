/*
 * Turns a failed imaging result into a replacement result. An AggregateException whose inner
 * exception is a FormatException counts as success and keeps the image paths already mapped, while
 * any other exception is logged and reported as an unknown failure.
 */
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Logging;
using System;
using System.Linq;

namespace Zaldaro.Engine.Common.Search
{
	public sealed class DeviceImagerExceptionHandler : IDeviceImagerExceptionHandler
	{
		private readonly ILogger _logger;

		public DeviceImagerExceptionHandler(ILogger logger)
		{
			_logger = logger;
		}

		public IImagingResult ResultFromErrorResult(Zaldaro.Imager.Application.Imaging.IImagingResult imagingResult)
		{
			//if device was read, but the ImageSegmentMapping threw
			if (imagingResult.Exception is AggregateException &&
					imagingResult.Exception.InnerException is FormatException)
			{
				// The image paths are copied into an array so the new result does not keep a lazy
				// sequence over the mapping.
				var imagePaths = imagingResult.ImageSegmentMapping.ImagePaths.ToArray();
				return new ImagingResult(AcquireSuccessMessage.Success, imagePaths, null);
			}

			_logger.Error("An exception was caught while imaging device.",
					imagingResult.Exception);

			return new ImagingResult(AcquireSuccessMessage.UnknownFailure);
		}
	}
}
