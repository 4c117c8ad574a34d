/*
 * Images each acquire definition's device in turn through the imaging controller, turns every
 * output image into search definitions, and hands them to the translator, which numbers them and
 * registers them under that acquire definition. A device fails when imaging reports an unknown
 * failure, yields no images, or its definitions cannot be created. A failed device gets the error
 * status, goes into the failed list and is reported through AcquisitionFailed, and the loop moves
 * on to the next device. The method returns the collected definitions together with the failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Application.Ief.Case;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Imager.Imaging;
using Zaldaro.Localization;
using Zaldaro.Logging;
using Zaldaro.Threading.Tasks;
using Zaldaro.Utilities.Events;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
    /// <summary>
    /// Orchestrates the acquisition of devices for an acquisition definition
    /// </summary>
    public sealed class AcquisitionEngine : IAcquisitionEngine
    {
        /// <summary>
        /// Runs the imaging itself and also supplies the per-device settings that are read after
        /// imaging.
        /// </summary>
        private readonly ISearchEngineImagingController _searchEngineImagingController;
        private readonly IImageSearchDefinitionFactory _imageSearchDefinitionFactory;
        private readonly ILogger _logger;
        private readonly IAcquiredImageSearchDefinitionTranslator _acquiredImageSearchDefinitionTranslator;

        public AcquisitionEngine(
            ISearchEngineImagingController searchEngineImagingController, 
            IImageSearchDefinitionFactory imageSearchDefinitionFactory, 
            ILogger logger,
            IAcquiredImageSearchDefinitionTranslator acquiredImageSearchDefinitionTranslator)
        {
            _acquiredImageSearchDefinitionTranslator = acquiredImageSearchDefinitionTranslator;
            _searchEngineImagingController = searchEngineImagingController;
            _imageSearchDefinitionFactory = imageSearchDefinitionFactory;
            _logger = logger;
        }

        /// <summary>
        /// Raised once for each device whose imaging result carries a verified summary, after its
        /// evidence number has been set.
        /// </summary>
        public event SimpleEventHandler<Zaldaro.Common.Interfaces.IVerifiedImageSummary> ImageVerified;
        /// <summary>
        /// Raised from OnFailAcquireDefintion, after the definition's status has been set to the
        /// error value and the definition has been added to the failed list.
        /// </summary>
        public event SimpleEventHandler<IAcquireImagingSearchDefinition> AcquisitionFailed;

        /// <summary>
        /// Execute a Device Acquisition
        /// </summary>
        /// <param name="caseInfo">Case info for the image</param>
        /// <param name="acquireDefinitions">All Device Acquisitions</param>
        /// <param name="platformSearchOptionsManagers">Search options that receive the backup passwords</param>
        /// <param name="acquireOutputFolder">Output folder for Acquisition</param>
        /// <param name="tempFolderPath">Temp folder for Acquisition</param>
        /// <param name="cancellationToken">Cancellation</param>
        /// <param name="deviceActivityLogger">Logging</param>
        /// <returns>Result of Acquisition and any Intermediate Searches</returns>
        public AcquisitionEngineResult AcquireGoTime(
            ICaseInfo caseInfo,
            IEnumerable<IAcquireImagingSearchDefinition> acquireDefinitions,
            IOptionsManager platformSearchOptionsManagers,
            string acquireOutputFolder,
            string tempFolderPath,
            ICancellationToken cancellationToken,
            ILogger deviceActivityLogger)
        {
            // Only the case number, examiner name and notes are carried into the case info passed
            // to the imaging controller.
            var zaldaroCaseInfo = new CaseInfo
            {
                CaseNumber = caseInfo.CaseNumber,
                ExaminerName = caseInfo.ExaminerName,
                Notes = caseInfo.Notes
            };

            var newSearchDefinitions = new List<ISearchDefinition>();
            var failedAcquireDefinitions = new List<IAcquireImagingSearchDefinition>();

            foreach (var acquireDefinition in acquireDefinitions)
            {
                // Set before imaging starts, so the definition shows the in-progress status while
                // the controller works on it.
                acquireDefinition.Status = EngineStrings.IEF_Acquire_Status_Imaging;

                var result = _searchEngineImagingController.ImageDevice(
                    acquireDefinition.Context,
                    acquireOutputFolder,
                    zaldaroCaseInfo,
                    deviceActivityLogger,
                    cancellationToken);

                // Only the unknown-failure message ends this device here; any other message still
                // goes on to the output-image check.
                if (result.Message == AcquireSuccessMessage.UnknownFailure)
                {
                    OnFailAcquireDefintion(acquireDefinition, failedAcquireDefinitions);
                    continue;
                }

                if (!result.OutputImages.Any())
                {
                    _logger.Error("No image files were created for the acquisition.");
                    OnFailAcquireDefintion(acquireDefinition, failedAcquireDefinitions);
                    continue;
                }

                if (result.VerifiedImageSummary != null)
                {
                    // The summary's evidence number is replaced with the acquire definition's
                    // before listeners see it.
                    result.VerifiedImageSummary.EvidenceNumber = acquireDefinition.Context.ImageMetadata.EvidenceNumber;
                    OnVerifiedImageSummary(result.VerifiedImageSummary);
                }

                // Definitions are gathered per device and merged into newSearchDefinitions only
                // after translation. A failure part-way through one device's images therefore
                // leaves none of that device's definitions in the result.
                var newSearchDefinitionsforImage = new List<ISearchDefinition>();
                try
                {
                    foreach (var outputImage in result.OutputImages)
                    {
                        // Each output image is given no explicit search types, the root path \ and
                        // a fresh Guid; the factory can return several definitions per image.
                        var outputImageSearchDefinitions = _imageSearchDefinitionFactory.CreateSearchDefinitions(outputImage,
                            tempFolderPath,
                            acquireDefinition.Platform,
                            acquireDefinition.SearchLevel,
                            new SearchType[0],
                            new List<string>
                            {
                                "\\"
                            },
                            Guid.NewGuid());
                        newSearchDefinitionsforImage.AddRange(outputImageSearchDefinitions);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error("An exception was caught while creating the search definitions for the acquisition.",
                        ex);
                    OnFailAcquireDefintion(acquireDefinition, failedAcquireDefinitions);
                    // Moves on to the next device, so devices still waiting are still imaged.
                    continue;
                }

                // Every failure path above continues, so an error status here was set during this
                // iteration by code outside this method, such as the controller, the factory or an
                // ImageVerified handler. Such a device is skipped without being listed as failed
                // or raising AcquisitionFailed.
                if (acquireDefinition.Status == EngineStrings.IEF_Acquire_Status_Image_Error)
                {
                    continue;
                }

                // Settings are fetched for this particular device, and their image password is
                // what the translator adds to the backup password options.
                var settings = _searchEngineImagingController.SettingsProvider.GetSettings(acquireDefinition.Context.Device);
                _acquiredImageSearchDefinitionTranslator.Translate(acquireDefinition, newSearchDefinitionsforImage, settings, platformSearchOptionsManagers);
                // Runs after Translate, so the added definitions already carry their evidence
                // numbers and acquire flag.
                newSearchDefinitions.AddRange(newSearchDefinitionsforImage);

                acquireDefinition.Status = EngineStrings.IEF_Acquire_Status_Image_Finished;
            }

            // The result copies both lists into arrays, so it is not affected by later changes to
            // these lists.
            return new AcquisitionEngineResult(newSearchDefinitions, failedAcquireDefinitions);
        }

        private void OnVerifiedImageSummary(Zaldaro.Common.Interfaces.IVerifiedImageSummary verifiedImageSummary)
        {
            ImageVerified?.Invoke(this, new SimpleEventArgs<Zaldaro.Common.Interfaces.IVerifiedImageSummary>(verifiedImageSummary));
        }

        /// <summary>
        /// Marks a definition failed in a fixed order: status first, then the failed list, then the
        /// event. Handlers therefore see both changes already applied.
        /// </summary>
        private void OnFailAcquireDefintion(IAcquireImagingSearchDefinition acquireDefinition, ICollection<IAcquireImagingSearchDefinition> failedAcquireDefinitions)
        {
            acquireDefinition.Status = EngineStrings.IEF_Acquire_Status_Image_Error;
            failedAcquireDefinitions.Add(acquireDefinition);
            AcquisitionFailed?.Invoke(this, new SimpleEventArgs<IAcquireImagingSearchDefinition>(acquireDefinition));
        }
    }
}
