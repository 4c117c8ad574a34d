// Stand-in for Zaldaro.Imager.Imaging.ImagingCompleteEventArgs, from an assembly that cannot be had here.
using System;
using System.Threading.Tasks;
using Zaldaro.Imager.Application.Imaging;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// An imaging has stopped: its finished task and its context.
    /// </summary>
    public class ImagingCompleteEventArgs : EventArgs
    {
        public ImagingCompleteEventArgs(Task<IImagingResult> imagingTask, IImagerWizardContext context)
        {
            ImagingTask = imagingTask;
            Context = context;
        }

        public Task<IImagingResult> ImagingTask { get; }

        public IImagerWizardContext Context { get; }
    }
}
