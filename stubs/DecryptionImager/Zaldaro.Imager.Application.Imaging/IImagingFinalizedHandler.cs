// Stand-in for Zaldaro.Imager.Application.Imaging.IImagingFinalizedHandler, from an assembly that cannot be had here.
using System;
using System.Threading.Tasks;
using Zaldaro.Logging;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// Runs once an imaging has stopped (records it in the device activity log).
    /// </summary>
    public interface IImagingFinalizedHandler
    {
#pragma warning disable CS0465 // the name is the one src calls
        void Finalize(Task<IImagingResult> imagingTask, IImagerWizardContext context, ILogger deviceActivityLogger);
#pragma warning restore CS0465
    }
}
