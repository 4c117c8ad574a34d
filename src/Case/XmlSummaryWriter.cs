/*
 * Builds an XML case summary and writes it to a stream or to a file in an output folder. The path
 * overload opens or creates the summary file and hands the stream to the stream overload. That
 * overload first loads any XML already in the stream, so earlier scans survive. It then appends
 * one new Scan element under the CaseSummary root and rewrites the whole document from the stream
 * start as indented UTF-8. Private helpers build the memory-profile, verified-image, source-count,
 * exclusion-count and resource-usage subtrees, and the injected feature manager and mode provider
 * decide whether some elements appear.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Common.Features;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Common.Interfaces;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Monitors;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Features;
using Zaldaro.Licensing.Features;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Dictionaries;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Volatility.Models;
using IScan = Zaldaro.Axiom.Model.Case.Api.Scan.IScan;

namespace Zaldaro.Engine.Common.Case
{
    /// <summary>
    /// Only the two WriteSummary overloads produce output. The pre-scan and post-scan members leave
    /// the stream or file untouched.
    /// </summary>
    public class XmlSummaryWriter : ICaseSummaryWriter
    {
        /// <summary>
        /// Hours come from the truncated TotalHours, so a long duration does not wrap at a day. For
        /// example, 1 day 2 h 3 min 4 s gives TotalHours 26.05, which formats as "26:03:04".
        /// Minutes and seconds are the TimeSpan components and stay within 0–59.
        /// </summary>
        private const String DurationFormat = "{0:00}:{1:00}:{2:00}";
        /// <summary>
        /// Joined with the caller's output folder by the path overload of WriteSummary.
        /// </summary>
        private const String Filename = "Case Information.xml";

        /// <summary>
        /// Looked up in the feature manager by AddSourceCountsElementsIfEnabled. The SourceCounts
        /// element is written only when this feature is present and enabled.
        /// </summary>
        private static readonly Guid FeatureWriteSourceCounts = Guid.Parse("{481E8AE4-205D-4A53-8F9A-9A9CDEADBEEF}");
        /// <summary>
        /// Gates only the integration-enabled element near the end of SearchInfo. The case
        /// description element under AtlasEnabled is written whether or not this feature is
        /// enabled.
        /// </summary>
        private static readonly Guid AtlasIntegrationFeature = Guid.Parse("{35254E57-A71B-45A7-8412-2B6E454B5821}");
        private readonly IFeatureManager _featureManager;
        private readonly IVersionHelper _versionHelper;
        private readonly IAxiomModeProvider _axiomModeProvider;
        /// <summary>
        /// Checked only inside the corporate-mode block, so the scanning flag appears only when
        /// both that mode and this feature apply.
        /// </summary>
        private static readonly Guid FEATURE_MITREATTACK = Guid.Parse("{67EDADBC-9E7C-418A-8F3E-70110BEA4182}");

        /// <summary>
        /// Contract checks require the feature manager and mode provider to be non-null. The
        /// version helper is stored as given and is used only for the Version element.
        /// </summary>
        public XmlSummaryWriter(IAxiomModeProvider axiomModeProvider, IFeatureManager featureManager, IVersionHelper versionHelper)
        {
            Contract.RequireNotNull(featureManager, nameof(featureManager));
            Contract.RequireNotNull(axiomModeProvider, nameof(axiomModeProvider));

            _axiomModeProvider = axiomModeProvider;
            _featureManager = featureManager;
            _versionHelper = versionHelper;
        }

        /// <summary>
        /// ReadWrite access is required because the stream overload reads any existing summary
        /// before writing the merged document back. FileShare.Read lets other readers open the file
        /// while it is held. The using block closes the file only after the stream overload has
        /// flushed its writer.
        /// </summary>
        public void WriteSummary(ICaseSummary summary, Zaldaro.Manager.IScanManager scanManager, IScan scan, String outputPath)
        {
            String fullPath = Path.Combine(outputPath, Filename);

            using (FileStream sw = new FileStream(fullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
            {
                WriteSummary(summary, scanManager, scan, sw);
            }
        }

        /// <summary>
        /// The stream must be readable, writable and seekable, because Length, Seek, Load and the
        /// final write all run against it. Every call adds exactly one Scan element, so repeated
        /// calls on the same file build up one Scan per run under a single CaseSummary root.
        /// </summary>
        public void WriteSummary(ICaseSummary summary, Zaldaro.Manager.IScanManager scanManager, IScan scan, Stream outStream)
        {
            XmlDocument summaryDoc = new XmlDocument();
            XmlNode caseSummary = null;

            // An empty stream skips loading and starts a fresh document. Non-empty content must be
            // well-formed XML, or Load throws before anything is written.
            if (outStream.Length > 0)
            {
                // Load reads from the current position, so the stream is rewound first, in case an
                // earlier write left the position at the end.
                outStream.Seek(0, SeekOrigin.Begin);
                summaryDoc.Load(outStream);
                // This relative path from the document node matches only a root element named
                // CaseSummary. If a loaded document has a different root, the fallback below tries
                // to add a second root element, which XmlDocument rejects.
                caseSummary = summaryDoc.SelectSingleNode("CaseSummary");
            }

            if (caseSummary == null)
            {
                caseSummary = summaryDoc.CreateElement("CaseSummary");
                summaryDoc.AppendChild(caseSummary);
            }

            // A Scan without an id attribute is written when summary.Scan is null. The rest of the
            // content is still produced.
            XmlElement scanElement = summaryDoc.CreateElement("Scan");

            if (summary.Scan != null)
            {
                scanElement.SetAttribute("id", summary.Scan.ScanId.ToString());
            }

            caseSummary.AppendChild(scanElement);

            #region Product Info

            XmlElement productInfo = summaryDoc.CreateElement("ProductInfo");
            scanElement.AppendChild(productInfo);

            XmlElement productName = summaryDoc.CreateElement("ProductName");
            productName.InnerText = summary.ProductName;
            productInfo.AppendChild(productName);

            XmlElement version = summaryDoc.CreateElement("Version");
            version.InnerText = this._versionHelper.GetPrintableCurrentVersion();
            productInfo.AppendChild(version);

            XmlElement searchInfo = summaryDoc.CreateElement("SearchInfo");
            scanElement.AppendChild(searchInfo);

            XmlElement summaryGenerationTime = summaryDoc.CreateElement("SummaryGenerationTime");
            // Uses the local clock. FormatDatetime's round-trip format includes the local offset
            // for values of Local kind.
            summaryGenerationTime.InnerText = this.FormatDatetime(DateTime.Now);
            searchInfo.AppendChild(summaryGenerationTime);

            XmlElement caseNumber = summaryDoc.CreateElement("CaseNumber");
            caseNumber.InnerText = summary.CaseNumber;
            searchInfo.AppendChild(caseNumber);

            XmlElement caseType = summaryDoc.CreateElement("CaseType");
            caseType.InnerText = summary.CaseType.FriendlyName;
            searchInfo.AppendChild(caseType);

            XmlElement examiner = summaryDoc.CreateElement("Examiner");
            examiner.InnerText = summary.Examiner;
            searchInfo.AppendChild(examiner);

            XmlElement user = summaryDoc.CreateElement("User");
            user.InnerText = summary.UserName;
            searchInfo.AppendChild(user);

            XmlElement hostName = summaryDoc.CreateElement("HostName");
            hostName.InnerText = summary.HostName;
            searchInfo.AppendChild(hostName);

            XmlElement description = summaryDoc.CreateElement("Description");
            description.InnerText = summary.CaseDescription;
            searchInfo.AppendChild(description);

            // Only the summary's own AtlasEnabled flag controls this element. No feature check is
            // made here.
            if (summary.AtlasEnabled)
            {
                XmlElement atlasDescription = summaryDoc.CreateElement("ZaldaroOneCaseDescription");
                atlasDescription.InnerText = summary.AtlasCaseDescription;
                searchInfo.AppendChild(atlasDescription);
            }

            XmlElement operatingSystem = summaryDoc.CreateElement("OperatingSystem");
            // Describes the machine and runtime writing the summary, not the evidence being
            // examined.
            operatingSystem.InnerText = Environment.OSVersion.ToString();
            searchInfo.AppendChild(operatingSystem);

            XmlElement runtimeVersion = summaryDoc.CreateElement("RuntimeVersion");
            runtimeVersion.InnerText = Environment.Version.ToString();
            searchInfo.AppendChild(runtimeVersion);

            XmlElement removeDuplicates = summaryDoc.CreateElement("RemoveDuplicates");
            // Boolean values in this section go through ToString, so they appear as "True" or
            // "False".
            removeDuplicates.InnerText = summary.DeDupingOn.ToString();
            searchInfo.AppendChild(removeDuplicates);

            XmlElement imageSegmentationEnabled = summaryDoc.CreateElement("ImageSegmentationEnabled");
            imageSegmentationEnabled.InnerText = summary.ImageSegmentationEnabled.ToString();
            searchInfo.AppendChild(imageSegmentationEnabled);

            XmlElement segmentSize = summaryDoc.CreateElement("SegmentSize");
            segmentSize.InnerText = summary.SegmentSize.ToString();
            searchInfo.AppendChild(segmentSize);

            XmlElement imageHashingEnabled = summaryDoc.CreateElement("ImageHashingEnabled");
            imageHashingEnabled.InnerText = summary.ImageHashingEnabled.ToString();
            searchInfo.AppendChild(imageHashingEnabled);

            XmlElement acquireCompressionType = summaryDoc.CreateElement("AcquireCompressionType");
            acquireCompressionType.InnerText = summary.AcquireCompressionType;
            searchInfo.AppendChild(acquireCompressionType);

            XmlElement acquireCleanup = summaryDoc.CreateElement("AcquireCleanup");
            acquireCleanup.InnerText = summary.AcquireCleanup.ToString();
            searchInfo.AppendChild(acquireCleanup);

            XmlElement keywordCount = summaryDoc.CreateElement("KeywordCount");
            keywordCount.InnerText = summary.KeywordCount.ToString();
            searchInfo.AppendChild(keywordCount);

            XmlElement regexKeywordCount = summaryDoc.CreateElement("KeywordRegexCount");
            regexKeywordCount.InnerText = summary.KeywordRegexCount.ToString();
            searchInfo.AppendChild(regexKeywordCount);

            XmlElement privilegedContent = summaryDoc.CreateElement("PrivilegedContent");
            // A null mode is written as "Off", and none of the mode-specific branches below run
            // for it.
            privilegedContent.InnerText = summary.PrivilegedContentMode?.ToString() ?? "Off";
            searchInfo.AppendChild(privilegedContent);

            // Only Exclude writes flat totals and, later, per-keyword exclusion counts. Tag writes
            // totals per tag instead.
            if (summary.PrivilegedContentMode == Zaldaro.Model.Case.PrivilegedContentMode.Exclude)
            {
                XmlElement privilegedContentKeywordCount = summaryDoc.CreateElement("PrivilegedContentKeywordCount");
                // The keyword total counts every privileged keyword, and the regex total counts
                // only the subset marked Regex. For example, 5 keywords of which 2 are regex give
                // 5 and 2.
                privilegedContentKeywordCount.InnerText = summary.PrivilegedContentKeywords.Count().ToString();
                searchInfo.AppendChild(privilegedContentKeywordCount);

                XmlElement privilegedContentRegexKeywordCount = summaryDoc.CreateElement("PrivilegedContentRegexKeywordCount");
                privilegedContentRegexKeywordCount.InnerText = summary.PrivilegedContentKeywords.Count(x => x.Regex).ToString();
                searchInfo.AppendChild(privilegedContentRegexKeywordCount);
            }
            else if (summary.PrivilegedContentMode == Zaldaro.Model.Case.PrivilegedContentMode.Tag)
            {
                // GroupBy keeps the order in which each tag name first appears. For example,
                // keywords tagged A, B, A, with one regex under A, give tag A with counts 2 and 1,
                // then tag B with counts 1 and 0.
                foreach (IGrouping<String, ITaggableKeyword> tagGrouping in summary.PrivilegedContentKeywords.GroupBy(x => x.TagName))
                {
                    XmlElement tag = summaryDoc.CreateElement("PrivilegedContentTag");
                    tag.SetAttribute("name", tagGrouping.Key);

                    XmlElement privilegedContentKeywordCount = summaryDoc.CreateElement("PrivilegedContentKeywordCount");
                    privilegedContentKeywordCount.InnerText = tagGrouping.Count().ToString();
                    tag.AppendChild(privilegedContentKeywordCount);

                    XmlElement privilegedContentRegexKeywordCount = summaryDoc.CreateElement("PrivilegedContentRegexKeywordCount");
                    privilegedContentRegexKeywordCount.InnerText = tagGrouping.Count(x => x.Regex).ToString();
                    tag.AppendChild(privilegedContentRegexKeywordCount);

                    searchInfo.AppendChild(tag);
                }
            }

            //Writing Yara/Mitre info for corp axiom
            if (_axiomModeProvider.IsAnyCorporateMode())
            {
                // The rule-set count and the encryption flag are written in every corporate mode.
                // The scanning flag between them also needs the feature check.
                XmlElement yaraRuleSetsSelected = summaryDoc.CreateElement("YaraRuleSetsSelected");
                yaraRuleSetsSelected.InnerText = summary.YaraRuleFilesCount.ToString();
                searchInfo.AppendChild(yaraRuleSetsSelected);

                if (_featureManager[FEATURE_MITREATTACK].Enabled)
                {
                    XmlElement mitreAttackScanningEnabled = summaryDoc.CreateElement("MitreAttackScanningEnabled");
                    mitreAttackScanningEnabled.InnerText = summary.MitreAttackScanningEnabled.ToString();
                    searchInfo.AppendChild(mitreAttackScanningEnabled);
                }

                var FbeEnabled = summaryDoc.CreateElement("DellCredantOrDellDataProtectionEncryptionEnabled");
                FbeEnabled.InnerText = summary.FbeEnabled.ToString();
                searchInfo.AppendChild(FbeEnabled);
            }

            XmlElement searchAlertCount = summaryDoc.CreateElement("SearchAlertCount");
            searchAlertCount.InnerText = summary.SearchAlertCount.ToString();
            searchInfo.AppendChild(searchAlertCount);

            XmlElement dafEnabled = summaryDoc.CreateElement("DafEnabled");
            dafEnabled.InnerText = summary.DafEnabled.ToString();
            searchInfo.AppendChild(dafEnabled);

            XmlElement searchArchives = summaryDoc.CreateElement("SearchArchives");
            searchArchives.InnerText = summary.SearchArchives.ToString();
            searchInfo.AppendChild(searchArchives);

            XmlElement searchMobileBackups = summaryDoc.CreateElement("SearchMobileBackups");
            searchMobileBackups.InnerText = summary.SearchMobileBackups.ToString();
            searchInfo.AppendChild(searchMobileBackups);

            XmlElement tagFilesByMatchingHash = summaryDoc.CreateElement("TagFilesByMatchingHash");
            tagFilesByMatchingHash.InnerText = summary.TagFilesByMatchingHash.ToString();
            searchInfo.AppendChild(tagFilesByMatchingHash);

            XmlElement photoDnaMatchDistanceThreshold = summaryDoc.CreateElement("PhotoDNAMatchDistanceThreshold");
            photoDnaMatchDistanceThreshold.InnerText = summary.PhotoDNADistanceThreshold.ToString();
            searchInfo.AppendChild(photoDnaMatchDistanceThreshold);

            //Leave out this element when license didn't have Zaldaro OCR feature

            if (ZaldaroOCR.IsLicensed)
            {
                XmlElement imagesWithTextMode = summaryDoc.CreateElement("OcrStatus");
                imagesWithTextMode.InnerText = summary.OcrStatusDescription;
                searchInfo.AppendChild(imagesWithTextMode);
            }

            XmlElement maximumNestedContainerDepth = summaryDoc.CreateElement("MaxNestedContainerDepth");
            maximumNestedContainerDepth.InnerText = summary.MaxNestedContainerDepth.ToString();
            searchInfo.AppendChild(maximumNestedContainerDepth);

            XmlElement pictureCategorizationEnabled = summaryDoc.CreateElement("PictureAndVideoCategorizationEnabled");
            pictureCategorizationEnabled.InnerText = summary.PictureCategorizationEnabled.ToString();
            searchInfo.AppendChild(pictureCategorizationEnabled);

            XmlElement skipFilesByHashEnabled = summaryDoc.CreateElement("SkipFilesByHashEnabled");
            skipFilesByHashEnabled.InnerText = summary.SkipFilesByHashEnabled.ToString();
            searchInfo.AppendChild(skipFilesByHashEnabled);

            XmlElement chatClassifiersEnabled = summaryDoc.CreateElement("AnalyzeChatsWithZaldaroAiEnabled");
            chatClassifiersEnabled.InnerText = summary.ChatClassifiersEnabled.ToString();
            searchInfo.AppendChild(chatClassifiersEnabled);

            XmlElement pictureClassifiersEnabled = summaryDoc.CreateElement("AnalyzePicturesWithZaldaroAiEnabled");
            pictureClassifiersEnabled.InnerText = summary.PictureClassifiersEnabled.ToString();
            searchInfo.AppendChild(pictureClassifiersEnabled);

            if(_featureManager[AtlasIntegrationFeature].Enabled)
            {
                var elm = summaryDoc.CreateElement("ZaldaroOneIntegrationEnabled");
                elm.InnerText = summary.AtlasEnabled.ToString();
                searchInfo.AppendChild(elm);
            }

            XmlElement logoSetElement = summaryDoc.CreateElement("LogoSet");
            logoSetElement.InnerText = summary.LogoSet.ToString();
            searchInfo.AppendChild(logoSetElement);

            #endregion

            #region Timing information

            XmlElement startTime = summaryDoc.CreateElement("StartTime");
            startTime.InnerText = FormatDatetime(summary.StartTime);
            searchInfo.AppendChild(startTime);

            XmlElement endTime = summaryDoc.CreateElement("EndTime");
            endTime.InnerText = FormatDatetime(summary.EndTime);
            searchInfo.AppendChild(endTime);

            XmlElement searchDuration = summaryDoc.CreateElement("SearchDuration");
            // Example: a 90-minute search has TotalHours 1.5, Minutes 30 and Seconds 0, which
            // gives "01:30:00".
            searchDuration.InnerText = String.Format(DurationFormat, (int)summary.SearchDuration.TotalHours, summary.SearchDuration.Minutes, summary.SearchDuration.Seconds);
            searchInfo.AppendChild(searchDuration);

            XmlElement indexingDuration = summaryDoc.CreateElement("IndexingDuration");
            indexingDuration.InnerText = String.Format(DurationFormat, (int)summary.IndexingDuration.TotalHours, summary.IndexingDuration.Minutes, summary.IndexingDuration.Seconds);
            searchInfo.AppendChild(indexingDuration);

            // default for TimeSpan is zero, so a zero decryption duration leaves this element out
            // entirely rather than writing "00:00:00".
            if (summary.DecryptionDuration != default)
            {
                XmlElement imageDecryptionDuration = summaryDoc.CreateElement("DecryptionDuration");
                imageDecryptionDuration.InnerText = String.Format(DurationFormat, (int)summary.DecryptionDuration.TotalHours, summary.DecryptionDuration.Minutes, summary.DecryptionDuration.Seconds);
                searchInfo.AppendChild(imageDecryptionDuration);
            }

            // Same rule as decryption: a zero memory analysis duration omits the element.
            if (summary.MemoryAnalysisDuration != default)
            {
                XmlElement memoryAnalysisDuration = summaryDoc.CreateElement("MemoryAnalysisDuration");
                memoryAnalysisDuration.InnerText = String.Format(DurationFormat, (int)summary.MemoryAnalysisDuration.TotalHours, summary.MemoryAnalysisDuration.Minutes, summary.MemoryAnalysisDuration.Seconds);
                searchInfo.AppendChild(memoryAnalysisDuration);
            }

            #endregion

            #region Image Verification info

            //Write Image Verification Summary if any images were verified
            if (summary.VerifiedImages.Count > 0)
            {
                // The helper builds the complete VerifiedImages subtree, and it is appended to
                // SearchInfo here.
                XmlElement imageVerificationSummary = WriteVerifiedImagesSummary(summary, summaryDoc);
                searchInfo.AppendChild(imageVerificationSummary);
            }
            #endregion
            #region Decrypted Images Info
            // An empty list leaves out the whole DecryptedImages block.
            if (summary.DecryptedImages.Count > 0)
            {
                XmlElement decryptedImagesSummary = summaryDoc.CreateElement("DecryptedImages");
                foreach (IDecryptedImageSummary decryptedImage in summary.DecryptedImages)
                {
                    XmlElement image = summaryDoc.CreateElement("Image");
                    image.SetAttribute("Input", decryptedImage.Input);
                    // Only the file name of the output path is recorded. The Input attribute keeps
                    // the value exactly as given.
                    image.SetAttribute("Output", Path.GetFileName(decryptedImage.OutputPath));
                    image.SetAttribute("Outcome", "SUCCESS");
                    XmlElement encryptionType = summaryDoc.CreateElement("Encryption");
                    encryptionType.SetAttribute("Type", decryptedImage.Type);

                    // Each detail string becomes its own Detail child, in list order.
                    foreach (String encryptionInfo in decryptedImage.Details)
                    {
                        XmlElement encryptionDetail = summaryDoc.CreateElement("Detail");
                        encryptionDetail.InnerText = encryptionInfo;
                        encryptionType.AppendChild(encryptionDetail);
                    }

                    image.AppendChild(encryptionType);
                    decryptedImagesSummary.AppendChild(image);
                }

                searchInfo.AppendChild(decryptedImagesSummary);
            }

            #endregion

            #region Paths Info

            // The drive name element is added only when the helper returns a non-empty name. The
            // drive type element below is written either way.
            String driveName = DriveHelper.GetDriveNameFromPath(summary.OutputFolder);

            XmlElement outputFolder = summaryDoc.CreateElement("OutputFolder");
            outputFolder.InnerText = summary.OutputFolder;
            searchInfo.AppendChild(outputFolder);

            if (!String.IsNullOrEmpty(driveName))
            {
                XmlElement outputFolderDriveName = summaryDoc.CreateElement("OutputFolderDriveName");
                outputFolderDriveName.InnerText = driveName;
                searchInfo.AppendChild(outputFolderDriveName);
            }

            XmlElement outputFolderDriveType = summaryDoc.CreateElement("OutputFolderDriveType");
            outputFolderDriveType.InnerText = DriveHelper.GetDriveTypeOfPath(summary.OutputFolder).ToString();
            searchInfo.AppendChild(outputFolderDriveType);

            XmlElement artifactProcessingMode = summaryDoc.CreateElement("ArtifactProcessingMode");
            artifactProcessingMode.InnerText = summary.SearchingMode.ToString();
            searchInfo.AppendChild(artifactProcessingMode);

            XmlElement artifactHitFilterWindowStart = summaryDoc.CreateElement("ArtifactHitTimeWindowFilterStart");
            // The element is appended even when the window start is null. When set, the value is
            // formatted with the invariant culture, so the text does not depend on the machine's
            // locale.
            artifactHitFilterWindowStart.InnerText = summary.ArtifactHitFilterTimeWindowStart?.ToString(CultureInfo.InvariantCulture);
            searchInfo.AppendChild(artifactHitFilterWindowStart);

            XmlElement artifactHitFilterWindowEnd = summaryDoc.CreateElement("ArtifactHitTimeWindowFilterEnd");
            artifactHitFilterWindowEnd.InnerText = summary.ArtifactHitFilterTimeWindowEnd?.ToString(CultureInfo.InvariantCulture);
            searchInfo.AppendChild(artifactHitFilterWindowEnd);

            XmlElement artifactHitFilterIncludeMissingTimestamps = summaryDoc.CreateElement("ArtifactHitTimeWindowFilterIncludeNoDateTimeHits");
            artifactHitFilterIncludeMissingTimestamps.InnerText = summary.ArtifactHitFilterIncludeNoDateTimeHits.ToString();
            searchInfo.AppendChild(artifactHitFilterIncludeMissingTimestamps);

            // All three image output elements are skipped when no image output path is set.
            if (!String.IsNullOrEmpty(summary.ImageOutputPath))
            {
                String imageOutputDriveName = DriveHelper.GetDriveNameFromPath(summary.ImageOutputPath);

                XmlElement imageOutputPath = summaryDoc.CreateElement("ImageOutputFolder");
                imageOutputPath.InnerText = summary.ImageOutputPath;
                searchInfo.AppendChild(imageOutputPath);

                if (!String.IsNullOrEmpty(imageOutputDriveName))
                {
                    XmlElement imageOutputDriveNameNode = summaryDoc.CreateElement("ImageOutputFolderDriveName");
                    imageOutputDriveNameNode.InnerText = imageOutputDriveName;
                    searchInfo.AppendChild(imageOutputDriveNameNode);
                }

                XmlElement imageOutputDriveType = summaryDoc.CreateElement("ImageOutputFolderDriveType");
                imageOutputDriveType.InnerText = DriveHelper.GetDriveTypeOfPath(summary.ImageOutputPath).ToString();
                searchInfo.AppendChild(imageOutputDriveType);
            }

            #endregion

            #region Scan outcome

            XmlElement outcome = summaryDoc.CreateElement("Outcome");
            outcome.InnerText = summary.Outcome.ToString();
            searchInfo.AppendChild(outcome);

            // Errors are listed only when the outcome counts as stopped or failed and at least one
            // exception was recorded. A successful outcome writes no errors, even if exceptions
            // exist.
            if (summary.Outcome.ScanStoppedOrFailed() 
                && summary.Exceptions.Any())
            {
                XmlElement errorMessages = summaryDoc.CreateElement("ErrorMessages");
                
                // Each exception adds an ErrorMessage followed by its ErrorTrace as sibling
                // elements, so pairs are matched by position inside ErrorMessages.
                foreach(var exception in summary.Exceptions)
                {
                    XmlElement errorMessage = summaryDoc.CreateElement("ErrorMessage");
                    errorMessage.InnerText = exception.Message;
                    errorMessages.AppendChild(errorMessage);

                    XmlElement errorMessageTrace = summaryDoc.CreateElement("ErrorTrace");
                    errorMessageTrace.InnerText = exception.StackTrace;
                    errorMessages.AppendChild(errorMessageTrace);
                }

                searchInfo.AppendChild(errorMessages);

            }

            #endregion

            #region Search information

            XmlElement searchSources = summaryDoc.CreateElement("Sources");

            // Each search definition becomes one Source element, in the order of summary.Searches.
            foreach (ISearchDefinitionSummary search in summary.Searches)
            {
                XmlElement source = summaryDoc.CreateElement("Source");

                XmlElement name = summaryDoc.CreateElement("Name");
                name.InnerText = search.Source;
                source.AppendChild(name);

                XmlElement evidenceNumber = summaryDoc.CreateElement("EvidenceNumber");
                evidenceNumber.InnerText = search.EvidenceNumber;
                source.AppendChild(evidenceNumber);

                if (search.SelectedMemoryProfile != null)
                {
                    XmlElement profiles = summaryDoc.CreateElement("MemoryProfiles");
                    // The selected profile is always written first, marked Selected="True". The
                    // others follow, marked False.
                    XmlElement selectedProfile = CreateMemoryProfileElement(summaryDoc, search.SelectedMemoryProfile, true);
                    profiles.AppendChild(selectedProfile);

                    if (search.AllMemoryProfiles != null && search.AllMemoryProfiles.Any(x => !x.Equals(search.SelectedMemoryProfile)))
                    {
                        // Profiles that compare Equal to the selected one are skipped, so the
                        // selected profile is not listed a second time.
                        foreach (IMemoryProfile memoryProfile in search.AllMemoryProfiles.Where(x => !x.Equals(search.SelectedMemoryProfile)))
                        {
                            XmlElement other = CreateMemoryProfileElement(summaryDoc, memoryProfile, false);
                            profiles.AppendChild(other);
                        }
                    }

                    source.AppendChild(profiles);
                }

                XmlElement searchInformation = summaryDoc.CreateElement("SearchTypes");

                foreach (String searchType in search.SearchTypes)
                {
                    XmlElement item = summaryDoc.CreateElement("SearchType");
                    item.InnerText = searchType;
                    searchInformation.AppendChild(item);
                }

                source.AppendChild(searchInformation);

                // A Keychain element is added only when a keychain path is set.
                if (!String.IsNullOrEmpty(search.KeychainPath))
                {
                    XmlElement keychain = summaryDoc.CreateElement("Keychain");
                    keychain.InnerText = search.KeychainPath;
                    source.AppendChild(keychain);
                }

                searchSources.AppendChild(source);
            }

            scanElement.AppendChild(searchSources);

            XmlElement searchItems = summaryDoc.CreateElement("SearchItems");

            // Per-platform flags taken from the backlog bit flags. They decide which backup labels
            // are added to that platform's search list below.
            Dictionary<Zaldaro.Axiom.Platform.Api.Platform, Boolean> androidBackUp = new Dictionary<Platform, bool>();
            Dictionary<Zaldaro.Axiom.Platform.Api.Platform, Boolean> iosBackUp = new Dictionary<Platform, bool>();

            var items = summary.BacklogItemsToSearch;

            foreach (var item in items)
            {
                // A platform with both flags set gets both labels.
                iosBackUp[item.Key] = item.Value.HasFlag(BacklogItem.IosBackup);
                androidBackUp[item.Key] = item.Value.HasFlag(BacklogItem.AndroidBackup);
            }

            // HasConsent is nullable. The Consent element is written only when it has a value, and
            // the attribute holds its ToString text.
            if (summary.HasConsent != null)
            {
                XmlElement consent = summaryDoc.CreateElement("Consent");
                consent.SetAttribute("hasConsentToAcquireCloud", summary.HasConsent.ToString());
                searchItems.AppendChild(consent);
            }

            foreach(var searchItem in summary.SearchItems)
            {
                Zaldaro.Axiom.Platform.Api.Platform key = searchItem.Key;
                // Empty or null entries are dropped before the backup labels are added. For
                // example, ["Photos", "", "Chats"] with the iOS flag set becomes Chats, iOS
                // Backups, Photos after sorting.
                List<String> searchList = searchItem.Value.Where(item => !String.IsNullOrEmpty(item)).ToList();

                // Platforms with no backlog entry get no extra labels, because TryGetValue fails
                // for them.
                if (iosBackUp.TryGetValue(key, out Boolean iosBackupSearchAppended))
                {
                    if (iosBackupSearchAppended)
                    {
                        searchList.Add("iOS Backups");
                    }
                }
                
                if (androidBackUp.TryGetValue(key, out Boolean androidBackupSearchAppended))
                {
                    if(androidBackupSearchAppended)
                    {
                        searchList.Add("Android Backups");
                    }
                }

                // The list is sorted before Distinct, and Distinct keeps the first occurrence in
                // order. The output is therefore sorted with duplicates, including a label that
                // already appeared in the list, written once.
                searchList.Sort();

                XmlElement search = summaryDoc.CreateElement("Platform");
                search.SetAttribute("name", searchItem.Key.ToString());

                foreach (String item in searchList.Distinct())
                {
                    XmlElement searchItemElement = summaryDoc.CreateElement("SearchItem");
                    searchItemElement.InnerText = item;
                    search.AppendChild(searchItemElement);
                }
                searchItems.AppendChild(search);
            }

            scanElement.AppendChild(searchItems);

            // The memory-dump results block is written only when at least one result exists.
            if (summary.Mem2JsonResults.Count > 0)
            {
                XmlElement comaeResults = summaryDoc.CreateElement("ComaeResults");

                foreach (Zaldaro.Jobs.Mem2Json.Mem2JsonResult result in summary.Mem2JsonResults)
                {
                    XmlElement comaeResult = summaryDoc.CreateElement("ComaeResult");

                    XmlElement dumpFile = summaryDoc.CreateElement("DumpFile");
                    dumpFile.InnerText = result.DumpFilePath;
                    comaeResult.AppendChild(dumpFile);

                    XmlElement duration = summaryDoc.CreateElement("MemoryAnalysisDuration");
                    // Uses the same hh:mm:ss rule as the scan durations, with hours truncated from
                    // TotalHours.
                    duration.InnerText = String.Format(DurationFormat, (Int32)result.ExecutableDuration.TotalHours, result.ExecutableDuration.Minutes, result.ExecutableDuration.Seconds);
                    comaeResult.AppendChild(duration);

                    XmlElement outputPath = summaryDoc.CreateElement("OutputPath");
                    outputPath.InnerText = result.JsonArchivePath;
                    comaeResult.AppendChild(outputPath);

                    XmlElement logPath = summaryDoc.CreateElement("Mem2JsonLogPath");
                    logPath.InnerText = result.LogFilePath;
                    comaeResult.AppendChild(logPath);

                    XmlElement outcomeInfo = summaryDoc.CreateElement("Outcome");
                    // The Boolean Success flag becomes the text "Success" or "Failure".
                    outcomeInfo.InnerText = result.Success ? "Success" : "Failure";
                    comaeResult.AppendChild(outcomeInfo);

                    comaeResults.AppendChild(comaeResult);
                }

                scanElement.AppendChild(comaeResults);
            }

            XmlElement searchResults = summaryDoc.CreateElement("SearchResults");

            // An empty result list writes a single NoResults marker, and the grouping loop below
            // adds nothing.
            if (summary.Results.Count == 0)
            {
                XmlElement noResults = summaryDoc.CreateElement("NoResults");
                searchResults.AppendChild(noResults);
            }

            // Results that share a category are merged into one entry with their hit counts added,
            // then ordered by category. For example, two "Chats" entries of 3 and 4 give one Result
            // with hitCount 7.
            foreach ((String Name, Int32 Count) result in summary.Results
                .GroupBy(r => r.Category)
                .Select(rs => (Name: rs.First().Category, Count: rs.Sum(r => r.Count)))
                .OrderBy(r => r.Name))
            {
                String name = result.Name;
                Int32 hitCount = result.Count;
                XmlElement resultNode = summaryDoc.CreateElement("Result");
                resultNode.SetAttribute("name", name);
                resultNode.SetAttribute("hitCount", hitCount.ToString());
                searchResults.AppendChild(resultNode);
            }

            scanElement.AppendChild(searchResults);

            // These trailing sections come after SearchResults in this fixed order. Each helper
            // decides for itself whether it appends anything.
            AddSourceCountsElementsIfEnabled(summary.SourceInformation, summaryDoc, scanElement);
            AddPrivilegedContentExclusionCounts(summary, summaryDoc, scanElement);
            AddResourceMonitorElements(summary, summaryDoc, scanElement);
            #endregion

            // Rewinding makes the merged document overwrite the stream from the start, including
            // any previous scans that were loaded above.
            outStream.Seek(0, SeekOrigin.Begin);
            // The writer is flushed but not disposed. The stream therefore stays open, and the
            // caller that owns it closes it.
            XmlTextWriter writer = new XmlTextWriter(outStream, Encoding.UTF8)
            {
                Formatting = Formatting.Indented
            };

            summaryDoc.WriteContentTo(writer);
            writer.Flush();
        }

        /// <summary>
        /// Produces no output. The summary file is written only by WriteSummary.
        /// </summary>
        public void WritePreScanSummary(ICaseSummary summary, Zaldaro.Manager.IScanManager scanManager, IScan scan, String outputPath)
        {
        }

        /// <summary>
        /// Produces no output, and the stream is left untouched.
        /// </summary>
        public void WritePreScanSummary(ICaseSummary summary, Zaldaro.Manager.IScanManager scanManager, IScan scan, Stream outStream)
        {
        }

        /// <summary>
        /// Produces no output, and the stream is left untouched.
        /// </summary>
        public void WritePostScanSummary(ICaseSummary summary, Stream outStream)
        {
        }

        /// <summary>
        /// Produces no output. No file is opened or created.
        /// </summary>
        public void WritePostScanSummary(ICaseSummary summary, String outputPath)
        {
        }

        /// <summary>
        /// Selected and Recommended become attributes. The name, the address and the raw settings
        /// become child elements, and the returned element is not yet attached to the document.
        /// </summary>
        private static XmlElement CreateMemoryProfileElement(XmlDocument summaryDoc, IMemoryProfile memoryProfile, Boolean isSelectedProfile)
        {
            XmlElement memoryProfileNode = summaryDoc.CreateElement("MemoryProfile");

            XmlAttribute selected = summaryDoc.CreateAttribute("Selected");
            selected.Value = isSelectedProfile.ToString();
            memoryProfileNode.Attributes.Append(selected);

            XmlAttribute recommended = summaryDoc.CreateAttribute("Recommended");
            recommended.Value = memoryProfile.IsRecommended().ToString();
            memoryProfileNode.Attributes.Append(recommended);

            XmlElement profile = summaryDoc.CreateElement("Profile");
            profile.InnerText = memoryProfile.Name;
            memoryProfileNode.AppendChild(profile);

            XmlElement kdbgAddress = summaryDoc.CreateElement("KdbgAddress");
            kdbgAddress.InnerText = memoryProfile.KdbgAddress;
            memoryProfileNode.AppendChild(kdbgAddress);

            // A raw key can carry several values. Each value becomes its own Setting element that
            // repeats the key as its name. For example, a key with two values gives two Setting
            // elements with the same name attribute.
            foreach(var rawKvp in memoryProfile.RawValues)
            {
                foreach(var value in rawKvp.Value)
                {
                    var configParamsNode = summaryDoc.CreateElement("Setting");
                    configParamsNode.SetAttribute("name", rawKvp.Key);
                    configParamsNode.InnerText = value;
                    memoryProfileNode.AppendChild(configParamsNode);
                }
            }

            return memoryProfileNode;
        }

        /// <summary>
        /// Writes nothing when the source information is null or when the feature lookup returns
        /// null or a disabled feature. The null-conditional access treats a missing feature entry
        /// the same as a disabled one.
        /// </summary>
        private void AddSourceCountsElementsIfEnabled(IScanSourceInformation summary, XmlDocument summaryDoc, XmlNode scanElement)
        {
            if (summary == null || _featureManager[FeatureWriteSourceCounts]?.Enabled != true)
            {
                return; //nothing to do
            }

            XmlElement sourceCounts = summaryDoc.CreateElement("SourceCounts");

            XmlElement sources = summaryDoc.CreateElement("Sources");
            sources.InnerText = summary.SourceCount.ToString();
            sourceCounts.AppendChild(sources);

            XmlElement attributes = summaryDoc.CreateElement("Attributes");
            attributes.InnerText = summary.SourceAttributeCount.ToString();
            sourceCounts.AppendChild(attributes);

            scanElement.AppendChild(sourceCounts);
        }

        /// <summary>
        /// Writes one Keyword element per entry of the match counter, with its text, regex flag and
        /// hit count as attributes.
        /// </summary>
        private void AddPrivilegedContentExclusionCounts(ICaseSummary summary, XmlDocument summaryDoc, XmlNode scanElement)
        {
            // Per-keyword exclusion counts only apply to the Exclude mode, the same mode that writes
            // the flat totals above.
            if (summary == null || summary.PrivilegedContentMode != Zaldaro.Model.Case.PrivilegedContentMode.Exclude)
            {
                return;
            }

            XmlElement privilegedContentExclusionCounts = summaryDoc.CreateElement("PrivilegedContentExclusionCounts");

            foreach ((ITaggableKeyword keyword, Int32 matchCount) in summary.PrivilegedContentKeywordMatchCounter)
            {
                XmlElement privilegedContentKeyword = summaryDoc.CreateElement("Keyword");
                privilegedContentKeyword.SetAttribute("name", keyword.Value);
                privilegedContentKeyword.SetAttribute("isRegex", keyword.Regex.ToString());
                privilegedContentKeyword.SetAttribute("hitCount", matchCount.ToString());
                privilegedContentExclusionCounts.AppendChild(privilegedContentKeyword);
            }

            scanElement.AppendChild(privilegedContentExclusionCounts);
        }

        /// <summary>
        /// Each monitor pushes name and value pairs through a callback. Every pair becomes one
        /// child element of MeasuredResourceUsage.
        /// </summary>
        private void AddResourceMonitorElements(ICaseSummary summary, XmlDocument summaryDoc, XmlNode scanElement)
        {
            var resourcesElement = summaryDoc.CreateElement("MeasuredResourceUsage");

            // The container is appended only when monitors exist. Because it is attached by
            // reference, children added later still appear in the output.
            if(summary.ResourceMonitors.Count > 0)
            {
                scanElement.AppendChild(resourcesElement);
            }

            foreach (IResourceMonitor resourceMonitor in summary.ResourceMonitors)
            {
                resourceMonitor.Report((resource, value) =>
                {
                    // The reported resource name is used directly as the element name, so it must
                    // be a valid XML name or CreateElement throws.
                    var node = summaryDoc.CreateElement(resource);
                    node.InnerText = value.ToString();
                    resourcesElement.AppendChild(node);
                });
            }
        }

        /// <summary>
        /// The output depends on how many result sets each image has. With one set, each stored
        /// hash is listed and an overall outcome is added. With several sets, only the files with a
        /// failed hash are listed under FailedFiles. With no sets, the Image element keeps just its
        /// path and times.
        /// </summary>
        private XmlElement WriteVerifiedImagesSummary(ICaseSummary summary, XmlDocument summaryDoc)
        {
            XmlElement returnElement = summaryDoc.CreateElement("VerifiedImages");

            foreach (IVerifiedImageSummary verificationSummary in summary.VerifiedImages)
            {
                XmlElement imageElement = summaryDoc.CreateElement("Image");
                imageElement.SetAttribute("Path", Path.GetFileName(verificationSummary.ImagePath));
                // The verification times are converted from UTC to local time before formatting.
                imageElement.SetAttribute("VerificationStartTime", this.FormatDatetime(verificationSummary.StartDateTime, convertFromUtc: true));
                imageElement.SetAttribute("VerificationEndTime", this.FormatDatetime(verificationSummary.EndDateTime, convertFromUtc: true));
                returnElement.AppendChild(imageElement);

                // Only this branch can write "NO HASH PROVIDED".
                if (verificationSummary.ImageResults.Count == 1)
                {
                    IReadOnlyCollection<IVerifiedImageHashResult> hashResults = verificationSummary.ImageResults.FirstOrDefault()?.HashResults;
                    if (hashResults != null)
                    {
                        // Hashes with an empty stored value are left out of the listing, but they
                        // still count toward hashResults.Count below.
                        foreach (IVerifiedImageHashResult hashResult in hashResults.Where(x => !x.StoredHash.Equals(String.Empty, StringComparison.OrdinalIgnoreCase)))
                        {
                            XmlElement hashElement = summaryDoc.CreateElement(hashResult.HashType.ToString());
                            hashElement.SetAttribute("ImageHash", hashResult.StoredHash);
                            hashElement.SetAttribute("VerificationHash", hashResult.CalculatedHash);
                            hashElement.SetAttribute("Outcome", hashResult.Verified ? "MATCH" : "DO NOT MATCH");
                            imageElement.AppendChild(hashElement);
                        }

                        // If the set has hash results but all of them have empty stored hashes, no
                        // hash elements are written, yet the overall outcome still comes from
                        // verificationSummary.Verified.
                        if (hashResults.Count > 0)
                        {
                            imageElement.SetAttribute("OverallOutcome", verificationSummary.Verified ? "MATCH" : "DO NOT MATCH");
                        }
                        else
                        {
                            imageElement.SetAttribute("OverallOutcome", "NO HASH PROVIDED");
                        }
                    }
                }
                else if (verificationSummary.ImageResults.Count > 1)
                {
                    XmlElement failedFileNode = summaryDoc.CreateElement("FailedFiles");

                    foreach (IVerifiedImageResults resultSet in verificationSummary.ImageResults)
                    {
                        // A file is listed only if at least one of its hashes failed. Once listed,
                        // all of its hashes are written, including the ones that matched.
                        if (resultSet.HashResults.Any(r => !r.Verified))
                        {
                            // AppendChild moves a node that is already in the tree, so a second
                            // failing file does not create another container. FailedFiles appears
                            // once, and only if some file failed.
                            imageElement.AppendChild(failedFileNode);

                            XmlElement failedFileResult = summaryDoc.CreateElement("File");
                            failedFileResult.SetAttribute("FileName", resultSet.FileName);
                            failedFileNode.AppendChild(failedFileResult);

                            foreach (IVerifiedImageHashResult hashResult in resultSet.HashResults)
                            {
                                XmlElement hashElement = summaryDoc.CreateElement(hashResult.HashType.ToString());
                                failedFileResult.AppendChild(hashElement);
                                hashElement.SetAttribute("ImageHash", hashResult.StoredHash);
                                hashElement.SetAttribute("VerificationHash", hashResult.CalculatedHash);
                                hashElement.SetAttribute("Outcome", hashResult.Verified ? "MATCH" : "DO NOT MATCH");
                            }
                        }
                    }

                    // The overall outcome for multi-file images comes from the summary's Verified
                    // flag, not from the listed files.
                    imageElement.SetAttribute("OverallOutcome", verificationSummary.Verified ? "MATCH" : "DO NOT MATCH");
                }
            }

            return returnElement;
        }

        /// <summary>
        /// With convertFromUtc set, TimeZoneInfo.ConvertTimeFromUtc rejects values whose Kind is
        /// Local by throwing ArgumentException. Those callers must therefore pass UTC or
        /// unspecified times.
        /// </summary>
        private String FormatDatetime(DateTime datetime, Boolean convertFromUtc = false)
        {
            if (convertFromUtc)
            {
                datetime = TimeZoneInfo.ConvertTimeFromUtc(datetime, TimeZoneInfo.Local);
            }

            // The round-trip "o" format keeps fractional seconds. It adds a local offset for Local
            // values, a trailing Z for Utc values and no offset for Unspecified ones.
            return datetime.ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
