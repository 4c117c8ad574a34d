// Stand-in for Zaldaro.Imager.Application.Imaging.ImagingController, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Application.Ief.Case;
using Zaldaro.Common.Interfaces;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;
using Zaldaro.Imager.Imaging;
using Zaldaro.Imager.Imaging.Settings;
using Zaldaro.Logging;
using Zaldaro.Threading.Tasks;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// Images the context's device into its output folder with the runner, then, when hashing is on
    /// in the device's settings, reads each image file back and checks its hashes against those of
    /// the data written.
    /// </summary>
    public sealed class ImagingController : IImagingController
    {
        private readonly IDeviceImagingSettingsProvider _settingsProvider;

        public ImagingController()
            : this(new DeviceImagingSettingsProvider())
        {
        }

        public ImagingController(IDeviceImagingSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public event EventHandler<EventArgs> Started;

        public event EventHandler<ImagingCompleteEventArgs> Stopped;

        public async Task<IImagingResult> CreateImageAsync(IImagingRunner runner, ILogger deviceActivityLogger, IImagerWizardContext context,
            ICancellationToken cancellationToken, ICaseInfo caseInfo)
        {
            if (runner == null)
                throw new ArgumentNullException(nameof(runner));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var token = (cancellationToken as CancellationTokenWrapper)?.Token ?? CancellationToken.None;
            Started?.Invoke(this, EventArgs.Empty);

            var task = Task.Run(() => Image(runner, context, token));
            IImagingResult result;
            try
            {
                result = await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                result = new DeviceImagingResult(ex);
                task = Task.FromResult(result);
            }

            Stopped?.Invoke(this, new ImagingCompleteEventArgs(task, context));
            return result;
        }

        private IImagingResult Image(IImagingRunner runner, IImagerWizardContext context, CancellationToken token)
        {
            try
            {
                if (context.Device == null)
                    throw new InvalidOperationException("No device was chosen for imaging.");

                var images = runner.WriteImage(context.Device, context.OutputFolderPath, context.ImageName, token);
                var mapping = new ImageSegmentMapping(images.Select(i => i.Path));

                var settings = _settingsProvider.GetSettings(context.Device);
                if (settings != null && !settings.ImageHashingEnabled)
                    return new DeviceImagingResult(mapping, null);

                var started = DateTime.UtcNow;
                var results = new List<IVerifiedImageResults>();
                foreach (var image in images)
                {
                    var calculated = ImageHasher.HashFile(image.Path, token);
                    var hashResults = image.Hashes
                        .Select(h => (IVerifiedImageHashResult)new VerifiedImageHashResult(h.Key, h.Value,
                            calculated.TryGetValue(h.Key, out var c) ? c : string.Empty))
                        .ToList();
                    results.Add(new VerifiedImageResults(System.IO.Path.GetFileName(image.Path), hashResults));
                }
                var summary = new VerifiedImageSummary(images.FirstOrDefault()?.Path, started, DateTime.UtcNow, results)
                {
                    EvidenceNumber = context.ImageMetadata?.EvidenceNumber
                };
                return new DeviceImagingResult(mapping, summary);
            }
            catch (Exception ex)
            {
                return new DeviceImagingResult(ex);
            }
        }
    }
}
