// Stand-in for Zaldaro.Imager.Application.Imaging.ImagingFinalizedHandler, from an assembly that cannot be had here.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Zaldaro.Logging;

namespace Zaldaro.Imager.Application.Imaging
{
    /// <summary>
    /// Writes the imaging report (&lt;image name&gt;.txt) beside the image: device, outcome, image files
    /// and hashes.
    /// </summary>
    public sealed class ImagingFinalizedHandler : IImagingFinalizedHandler
    {
#pragma warning disable CS0465 // the name is the one src calls
        public void Finalize(Task<IImagingResult> imagingTask, IImagerWizardContext context, ILogger deviceActivityLogger)
#pragma warning restore CS0465
        {
            if (context == null || string.IsNullOrEmpty(context.OutputFolderPath) || !Directory.Exists(context.OutputFolderPath))
                return;

            var result = imagingTask != null && imagingTask.Status == TaskStatus.RanToCompletion ? imagingTask.Result : null;
            var text = new StringBuilder();
            text.AppendLine("Device: " + context.Device?.Name);
            text.AppendLine("Evidence number: " + context.ImageMetadata?.EvidenceNumber);
            text.AppendLine("Examiner: " + context.ImageMetadata?.ExaminerName);
            text.AppendLine("Description: " + context.ImageMetadata?.Description);
            text.AppendLine("Imager: " + context.ImagingOption?.DeviceImagerInfo?.Name);
            text.AppendLine("Finished (UTC): " + DateTime.UtcNow.ToString("u"));
            var exception = result?.Exception ?? imagingTask?.Exception?.GetBaseException();
            text.AppendLine("Outcome: " + (exception == null ? "Success" : "Failed: " + exception.Message));
            foreach (var path in result?.ImageSegmentMapping?.ImagePaths ?? Enumerable.Empty<string>())
                text.AppendLine("Image file: " + path);
            var summary = result?.VerifiedImageSummary;
            if (summary != null)
            {
                foreach (var image in summary.ImageResults)
                    foreach (var hash in image.HashResults)
                        text.AppendLine($"{image.FileName} {hash.HashType}: stored {hash.StoredHash}, verified {hash.CalculatedHash}, {(hash.Verified ? "MATCH" : "DO NOT MATCH")}");
                text.AppendLine("Verified: " + (summary.Verified ? "yes" : "no"));
            }

            var name = string.IsNullOrWhiteSpace(context.ImageName) ? "imaging" : context.ImageName;
            File.WriteAllText(Path.Combine(context.OutputFolderPath, string.Concat(name.Split(Path.GetInvalidFileNameChars())) + ".txt"), text.ToString());
        }
    }
}
