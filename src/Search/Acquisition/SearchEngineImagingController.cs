#nullable enable

using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Imager.Imaging;
using Zaldaro.Logging;
using Zaldaro.Threading.Tasks;
using System;
using System.Linq;
using Zaldaro.Application.Ief.Case;

namespace Zaldaro.Engine.Common.Search.Acquisition;

/// <summary>
/// Wraps the imaging controller so a search can run device acquisition synchronously and map the
/// outcome to an ImagingResult.
/// </summary>
public sealed class SearchEngineImagingController : ISearchEngineImagingController
{
    private readonly IDeviceImagerExceptionHandler _deviceImagerExceptionHandler;
    private readonly IImagingController _imagingController;
    private readonly ILogger _logger;
    private readonly IImagingFinalizedHandler _imagingFinalizedHandler;
    private readonly IImagingOptionChangedTriggerSource _imagingOptionChangedTriggerSource;
    private readonly IDeviceImagerRunnerFactory _deviceImagerRunnerFactory;

    /// <summary>
    /// Event raised when calling <see cref="ImageDevice"/> or
    /// <see cref="IImagingController.CreateImageAsync(IImagingRunner, ILogger, IImagerWizardContext, ICancellationToken, ICaseInfo)"/>.
    /// </summary>
    public event EventHandler<System.EventArgs>? Started;

    /// <summary>
    /// Event raised when calling <see cref="ImageDevice"/> and <see cref="IImagingController.CreateImageAsync(IImagingRunner, ILogger, IImagerWizardContext, ICancellationToken, ICaseInfo)"/> has
    /// completed.
    /// </summary>
    public event EventHandler<SearchEngineImagingCompleteEventArgs>? Stopped;

    public SearchEngineImagingController(
        IDeviceImagerExceptionHandler deviceImagerExceptionHandler,
        IImagingController imagingController,
        ISearchEngineDeviceImagingSettingsProvider searchEngineDeviceImagingSettingsProvider,
        ILogger logger,
        IImagingFinalizedHandler imagingFinalizedHandler,
        IImagingOptionChangedTriggerSource imagingOptionChangedTriggerSource,
        IDeviceImagerRunnerFactory deviceImagerRunnerFactory)
    {
        _deviceImagerExceptionHandler = deviceImagerExceptionHandler;
        _imagingController = imagingController;
        SettingsProvider = searchEngineDeviceImagingSettingsProvider;
        _logger = logger;
        _imagingFinalizedHandler = imagingFinalizedHandler;
        _imagingOptionChangedTriggerSource = imagingOptionChangedTriggerSource;
        _deviceImagerRunnerFactory = deviceImagerRunnerFactory;
    }

    public ISearchEngineDeviceImagingSettingsProvider SettingsProvider { get; }

    /// <summary>
    /// Image a device by reading data from the device and writing it to an image file.
    /// This is a blocking operation.
    /// </summary>
    /// <param name="imagerWizardContext">Imager Wizard Context to create image with</param>
    /// <param name="outputFolder">Output folder for device image</param>
    /// <param name="caseInfo">ICaseInfo to be passed to ImagingController to fire finalize events with</param>
    /// <param name="deviceActivityLogger">The logger that records device activity</param>
    /// <param name="cancellationToken">A cancellation token that can be used to stop the imaging operation.</param>
    public IImagingResult ImageDevice(IImagerWizardContext imagerWizardContext, string outputFolder, ICaseInfo caseInfo, ILogger deviceActivityLogger, ICancellationToken cancellationToken)
    {
        // Finalizing runs on the inner controller's Stopped event so the device activity logger of
        // this call receives the finalize records.
        EventHandler<ImagingCompleteEventArgs> imagingCompletedHandler = (_, e) =>
        {
            _imagingFinalizedHandler.Finalize(e.ImagingTask, e.Context, deviceActivityLogger);
        };

        EventHandler<System.EventArgs> imagingStartedHandler = (_, e) =>
        {
            Started?.Invoke(this, e);
        };

        // Handlers are attached per call and always detached in finally, so repeated calls never
        // stack duplicate subscriptions.
        _imagingController.Started += imagingStartedHandler;
        _imagingController.Stopped += imagingCompletedHandler;

        Zaldaro.Imager.Application.Imaging.IImagingResult imagingResult;

        try
        {
            // The imaging option is announced before the runner is created, so listeners see the
            // option this run will use.
            _imagingOptionChangedTriggerSource.ChangeImagingOption(imagerWizardContext.ImagingOption);
            // Blocks on Result; a failing task surfaces as an AggregateException, which the catch
            // below turns into UnknownFailure.
            imagingResult = _imagingController.CreateImageAsync(_deviceImagerRunnerFactory.Create(imagerWizardContext.ImagingOption.DeviceImager),
                deviceActivityLogger, imagerWizardContext, cancellationToken, caseInfo).Result;

            // Stopped is raised before the result is mapped, so subscribers see the exception even
            // when the error handler builds the returned result.
            Stopped?.Invoke(this, new SearchEngineImagingCompleteEventArgs(imagingResult.Exception));

            return imagingResult.Exception != null
                ? _deviceImagerExceptionHandler.ResultFromErrorResult(imagingResult)
                : new ImagingResult(AcquireSuccessMessage.Success, imagingResult.ImageSegmentMapping.ImagePaths.ToArray(),
                    imagingResult.VerifiedImageSummary);
        }
        catch (Exception ex)
        {
            // Any exception, including one from a Started or Stopped subscriber, ends here and is
            // not rethrown.
            _logger.Error("Unable to acquire device due to an exception. ", ex);

            Stopped?.Invoke(this, new SearchEngineImagingCompleteEventArgs(ex));

            return new ImagingResult(AcquireSuccessMessage.UnknownFailure);
        }
        finally
        {
            _imagingController.Started -= imagingStartedHandler;
            _imagingController.Stopped -= imagingCompletedHandler;
        }
    }
}
