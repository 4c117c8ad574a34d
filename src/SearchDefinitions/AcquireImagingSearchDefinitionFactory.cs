/*
 * Builds an acquisition search definition by packing the examiner's metadata and the chosen
 * device, output folder and imaging option into a new imager wizard context.
 */
using Zaldaro.Imager.Application.ActivityLogging;
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Imaging;
using System;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <summary>
    /// Used as a factory to create AcquireSearchDefinitions
    /// </summary>
    public sealed class AcquireImagingSearchDefinitionFactory : IAcquireImagingSearchDefinitionFactory
    {
        /// <inheritdoc />
        public IAcquireImagingSearchDefinition Create(IDevice device,string outputFolder, string description, string examinerName,string evidenceNumber,IImagingOption selectedImagingOption, SearchLevel searchLevel, Axiom.Platform.Api.Platform platform)
        {
            // Description, examiner name and evidence number go into the image metadata that the
            // context wraps.
            var metaData = new ImageMetadata
            {
                Description = description,
                ExaminerName = examinerName,
                EvidenceNumber = evidenceNumber
            };

            // The start time is taken when this method runs, and the evidence number also becomes
            // the image name, so an evidence number of "E01" gives an image named "E01".
            var context = new ImagerWizardContext(metaData)
            {
                Device = device,
                OutputFolderPath = outputFolder,
                ImageStartUtc = DateTime.UtcNow,
                ImagingOption = selectedImagingOption,
                ImageName = evidenceNumber
            };

            return new AcquireImagingSearchDefinition(platform, searchLevel, context);
        }
    }
}
