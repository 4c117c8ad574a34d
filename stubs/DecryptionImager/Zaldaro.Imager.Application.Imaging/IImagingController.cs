// Stand-in for Zaldaro.Imager.Application.Imaging.IImagingController, from an assembly that cannot be had here.
using System;
using System.Threading.Tasks;
using Zaldaro.Application.Ief.Case;
using Zaldaro.Imager.Imaging;
using Zaldaro.Logging;
using Zaldaro.Threading.Tasks;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// Runs an imaging and reports its start and stop.
    /// </summary>
    public interface IImagingController
    {
        event EventHandler<EventArgs> Started;

        event EventHandler<ImagingCompleteEventArgs> Stopped;

        /// <summary>
        /// Images the context's device with the runner; a failure is returned in the result's
        /// Exception, not thrown.
        /// </summary>
        Task<IImagingResult> CreateImageAsync(IImagingRunner runner, ILogger deviceActivityLogger, IImagerWizardContext context,
            ICancellationToken cancellationToken, ICaseInfo caseInfo);
    }
}
