/*
 * Declares three linked contracts: a controller that images one device per ImageDevice call and
 * exposes Started and Stopped events, the settings provider it exposes through SettingsProvider,
 * and the read-only per-device settings that provider returns.
 */
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Imager.Imaging;
using Zaldaro.Logging;
using Zaldaro.Threading.Tasks;
using Zaldaro.Imager.Devices;
using System;
using Zaldaro.Application.Ief.Case;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
	public interface ISearchEngineDeviceImagingSettingsProvider
	{
		ISearchEngineDeviceImagingSettings SharedSettings { get; }

		/// <summary>
		/// Returns settings for one given device, unlike SharedSettings, which takes no device
		/// argument.
		/// </summary>
		ISearchEngineDeviceImagingSettings GetSettings(IDevice device);
	}

	public interface ISearchEngineDeviceImagingSettings
	{
		bool CleanupDeviceAfterImaging { get; }

		bool ImageHashingEnabled { get; }

		bool ImageSegmentationEnabled { get; }

		long ImageSegmentationSize { get; }

		string Compression { get; }

		string ImagePassword { get; }
	}

	public interface ISearchEngineImagingController
	{
		event EventHandler<EventArgs> Started;

		event EventHandler<SearchEngineImagingCompleteEventArgs> Stopped;

		ISearchEngineDeviceImagingSettingsProvider SettingsProvider { get; }

		IImagingResult ImageDevice(IImagerWizardContext imagerWizardContext,
			string outputFolder,
			ICaseInfo caseInfo,
			ILogger deviceActivityLogger,
			ICancellationToken cancellationToken);
	}
}
