/*
 * Builds a plain-text case information report and appends it to a file in the case output folder.
 * The report has three sections. The pre-scan section holds the product header, case details,
 * settings and selected search items. The post-scan section lists each source's search
 * definitions. The final summary holds times, durations, image verification, decryption, memory
 * analysis and result counts. Each path overload opens the file in append mode and passes the
 * stream to its stream overload, which builds the section in a StringBuilder and writes it in one
 * flush. The instance flag _preSummaryWritten links the sections: WriteSummary writes the pre-scan
 * section first unless this instance has already written it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Zaldaro.Axiom.Common;
using Zaldaro.Axiom.Common.Features;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Common.Interfaces;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Features;
using Zaldaro.Jobs.Mem2Json;
using Zaldaro.Licensing.Features;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Dictionaries;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Volatility.Models;

namespace Zaldaro.Engine.Common.Case
{
    /// <summary>
    /// The pre-scan flag is kept per instance, so a new instance writes the header and settings
    /// again on its first WriteSummary call, even when the file already holds them.
    /// </summary>
    public class TextSummaryWriter : ICaseSummaryWriter
    {
        private const string DateFormat = "MMM dd, yyyy HH:mm:ss";
        /// <summary>
        /// Hours come from TotalHours, so whole days fold into them. Minutes and seconds come from
        /// the components. For example, 1 day 2 h 3 min 4 s gives TotalHours 26.05, cast to 26,
        /// which prints "26:03:04". Durations of 100 hours or more print with three digits, because
        /// 00 is only a minimum width.
        /// </summary>
        private const string DurationFormat = "{0:00}:{1:00}:{2:00}";
        /// <summary>
        /// Every path overload appends to this one file under the given folder, so all sections of
        /// a run end up together in it.
        /// </summary>
        private const string Filename = "Case Information.txt";
        /// <summary>
        /// These ids are looked up through the feature manager, and each one gates one optional
        /// line or block of the report.
        /// </summary>
        private static readonly Guid FeatureWriteSourceCounts = Guid.Parse("{481E8AE4-205D-4A53-8F9A-9A9CDEADBEEF}");
        private static readonly Guid AtlasIntegrationFeature = Guid.Parse("{35254E57-A71B-45A7-8412-2B6E454B5821}");
        private static readonly Guid FEATURE_MITREATTACK = Guid.Parse("{67EDADBC-9E7C-418A-8F3E-70110BEA4182}");

        private readonly IFeatureManager _featureManager;
        private readonly IVersionHelper _versionHelper;
        private readonly IAxiomModeProvider _axiomModeProvider;
        /// <summary>
        /// Set only at the end of WritePreScanSummary, after its text has been flushed.
        /// WriteSummary checks it so that it does not repeat the header after an earlier pre-scan
        /// call on this instance.
        /// </summary>
        private bool _preSummaryWritten;

        public TextSummaryWriter(IAxiomModeProvider axiomModeProvider, IFeatureManager featureManager, IVersionHelper versionHelper)
        {
            // Both of these are dereferenced while writing sections, so a null value is rejected
            // here rather than later, in the middle of a report.
            Contract.RequireNotNull(featureManager, nameof(featureManager));
            Contract.RequireNotNull(axiomModeProvider, nameof(axiomModeProvider));
            _axiomModeProvider = axiomModeProvider;
            _featureManager = featureManager;
            _versionHelper = versionHelper;
        }

        /// <summary>
        /// Append mode creates the file when it is missing and adds to its end otherwise.
        /// FileShare.Read lets other readers open the file while it is being written. The stream is
        /// disposed when the delegate returns.
        /// </summary>
        public void WriteSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, string outputPath)
        {
            var infoPath = Path.Combine(outputPath, Filename);
            using (var stream = new FileStream(infoPath, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                WriteSummary(summary, scanManager, scan, stream);
            }
        }

        /// <summary>
        /// When the pre-scan section has not been written yet, it goes to the same stream first, so
        /// the final summary is always preceded by the header and settings in the output.
        /// </summary>
        public void WriteSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, Stream outStream)
        {
            if (!_preSummaryWritten)
            {
                WritePreScanSummary(summary, scanManager, scan, outStream);
            }

            // The whole section is assembled in memory and written in one go at the end, so a
            // failure while building it leaves nothing partial in the stream.
            StringBuilder summaryBuilder = new StringBuilder();
            AppendHeading(summaryBuilder, "Summary:", '=');
            summaryBuilder.AppendLine("Start Date/Time: " + this.FormatDatetime(summary.StartTime, false));
            summaryBuilder.AppendLine("End Date/Time: " + this.FormatDatetime(summary.EndTime, false));

            // For example, a search that ran 0 h 7 min 5 s prints "Search Duration: 00:07:05".
            summaryBuilder.AppendLine("Search Duration: " +
                                      string.Format(DurationFormat, (int) summary.SearchDuration.TotalHours,
                                          summary.SearchDuration.Minutes, summary.SearchDuration.Seconds));

            summaryBuilder.AppendLine("Indexing Duration: " +
                                      string.Format(DurationFormat, (int) summary.IndexingDuration.TotalHours,
                                          summary.IndexingDuration.Minutes, summary.IndexingDuration.Seconds));

            // The decryption and memory analysis durations are printed only when they are nonzero,
            // so runs without those steps have no such lines.
            if (summary.DecryptionDuration != TimeSpan.Zero)
            {
                summaryBuilder.AppendLine("Decryption Duration: " +
                                          string.Format(DurationFormat, (int) summary.DecryptionDuration.TotalHours,
                                              summary.DecryptionDuration.Minutes,
                                              summary.DecryptionDuration.Seconds));
            }
            
            if (summary.MemoryAnalysisDuration != TimeSpan.Zero)
            {
                summaryBuilder.AppendLine("Memory Analysis Duration: " +
                                          string.Format(DurationFormat,
                                              (int) summary.MemoryAnalysisDuration.TotalHours,
                                              summary.MemoryAnalysisDuration.Minutes,
                                              summary.MemoryAnalysisDuration.Seconds));
            }

            summaryBuilder.AppendLine($"Search Outcome: {summary.Outcome}");
            // Exceptions are listed only when the outcome counts as stopped or failed. Each one is
            // preceded by a blank line and printed with its ToString text.
            if (summary.Outcome.ScanStoppedOrFailed() && summary.Exceptions.Any())
            {
                foreach (var exception in summary.Exceptions)
                {
                    summaryBuilder.AppendLine();
                    summaryBuilder.AppendLine(exception.ToString());
                }
            }

            summaryBuilder.AppendLine();

            // The verification block appears only when at least one image was verified.
            if (summary.VerifiedImages.Count > 0)
            {
                this.WriteImageVerificationResults(summary, summaryBuilder);
            }

            if (summary.DecryptedImages.Count > 0)
            {
                AppendHeading(summaryBuilder, "Decrypted Images:", '=');
                foreach (var decryptedImage in summary.DecryptedImages)
                {
                    // A null input prints an empty line, and the bar below it is sized from that
                    // same empty string, so it is empty too.
                    summaryBuilder.AppendLine(decryptedImage.Input ?? "");
                    summaryBuilder.AppendLine("Encryption Type: " + decryptedImage.Type);
                    summaryBuilder.Append("Encryption Details: ");
                    // Each detail is wrapped in double quotes and the details are joined by a
                    // comma and a space, so details a and b print as "a", "b".
                    summaryBuilder.Append(string.Join(", ", decryptedImage.Details.Select(s => "\"" + s + "\"")));
                    summaryBuilder.AppendLine();
                    summaryBuilder.AppendLine("Output Path: " + decryptedImage.OutputPath);
                    summaryBuilder.AppendLine("Outcome: SUCCESS");
                    // The dashed bar matches the length of the input text printed above it, which
                    // visually closes each block.
                    summaryBuilder.AppendLine(MakeBar('-', (decryptedImage.Input ?? "").Length));
                    summaryBuilder.AppendLine();
                }
            }
            
            // One block is written per memory analysis result. The bar that ends each block is
            // sized from the dump path, and a null path gives an empty bar.
            if (summary.Mem2JsonResults.Count > 0)
            {
                AppendHeading(summaryBuilder, "Comae Memory Analysis:", '=');
                foreach (var m2jR in summary.Mem2JsonResults)
                {
                    summaryBuilder.AppendLine("Dump file: " + m2jR.DumpFilePath);
                    summaryBuilder.AppendLine("Memory Analysis Duration: " +
                                              string.Format(DurationFormat,
                                                  (int) m2jR.ExecutableDuration.TotalHours,
                                                  m2jR.ExecutableDuration.Minutes,
                                                  m2jR.ExecutableDuration.Seconds));
                    summaryBuilder.AppendLine("Output Path: " + m2jR.JsonArchivePath);
                    summaryBuilder.AppendLine("Mem2Json Log Path: " + m2jR.LogFilePath);
                    summaryBuilder.AppendLine("Outcome: " + (m2jR.Success ? "Success" : "Failure"));
                    summaryBuilder.AppendLine(MakeBar('-', (m2jR.DumpFilePath ?? "").Length));
                    summaryBuilder.AppendLine();
                }
            }

            AppendHeading(summaryBuilder, "Final results of search:", '=');
            // The heading is always written. When there are no results, this fixed line replaces
            // the category list.
            if (summary.Results.Count == 0)
            {
                summaryBuilder.AppendLine("No results returned.");
            }

            // Results may hold several entries per category. They are merged into one line per
            // category, with counts summed, and ordered by category name.
            foreach (var resultGroup in
                summary.Results.GroupBy(r => r.Category).Select(rs => (category: rs.First().Category, count: rs.Sum(r => r.Count)))
                    .OrderBy(r => r.category))
            {
                string category = resultGroup.category;
                int count = resultGroup.count;

                summaryBuilder.AppendLine($"{category}: {count} items");
            }

            if (summary.SourceInformation is { } sourceInfo)
            {
                // A feature id the manager does not know yields null, which the null-coalescing
                // fallback treats as disabled, so the block is simply omitted.
                var printSourceCounts = _featureManager[FeatureWriteSourceCounts]?.Enabled ?? false;
                if (printSourceCounts)
                {
                    AppendHeading(summaryBuilder, "Source Counts:", '=');
                    summaryBuilder.AppendLine($"Sources: {sourceInfo.SourceCount} sources");
                    summaryBuilder.AppendLine($"SourceAttributes: {sourceInfo.SourceAttributeCount} attributes");
                }
            }

            // The per-keyword exclusion counts are written only in Exclude mode. Each keyword is
            // printed by the Value it has as an ITaggableKeyword, followed by its count.
            if (summary.PrivilegedContentMode is {} mode and Zaldaro.Model.Case.PrivilegedContentMode.Exclude)
            {
                summaryBuilder.AppendLine();
                AppendHeading(summaryBuilder, "Privileged content exclusion counts:", '=');
                foreach(var (keyword, count) in summary.PrivilegedContentKeywordMatchCounter){
                    var taggableKeyword = keyword as ITaggableKeyword;
                    summaryBuilder.AppendLine($"{taggableKeyword.Value}: {count}");
                }
            }
            
            // The writer is flushed but not disposed, because disposing it would also close
            // outStream; the path overload disposes that stream itself. StreamWriter(Stream)
            // writes UTF-8 without a byte order mark.
            StreamWriter sw = new StreamWriter(outStream);
            sw.Write(summaryBuilder);
            sw.Flush();
        }

        /// <summary>
        /// This overload uses the same file, append mode and sharing as the WriteSummary path
        /// overload, and the stream is disposed when the call returns.
        /// </summary>
        public void WritePreScanSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, string outputPath)
        {
            var infoPath = Path.Combine(outputPath, Filename);
            using (var stream = new FileStream(infoPath, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                WritePreScanSummary(summary, scanManager, scan, stream);
            }
        }

        /// <summary>
        /// Writes the header, case details, settings and per-platform search items, then marks the
        /// pre-scan section as written.
        /// </summary>
        public void WritePreScanSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, Stream outStream)
        {
            StringBuilder summaryBuilder = new StringBuilder();

            // A non-empty stream means an earlier report is already in the file. A blank line and
            // a 60-character '=' rule then separate the new report from it.
            if (outStream.Length > 0)
            {
                summaryBuilder.AppendLine();
                summaryBuilder.AppendLine(string.Empty.PadLeft(60, '='));
            }

            summaryBuilder.AppendLine(summary.ProductName + " " + _versionHelper.GetPrintableCurrentVersion());
            // The end year of the range is taken from today's date on each write.
            summaryBuilder.AppendLine("Copyright 2009-" + (DateTime.Today).Year + " Zaldaro Forensics® Inc.");
            summaryBuilder.AppendLine("Build " + _versionHelper.GetPrintableCurrentVersion());
            summaryBuilder.AppendLine("Case Number: " + summary.CaseNumber);
            // A null case type leaves the text after the label empty instead of failing.
            summaryBuilder.AppendLine("Case Type: " + summary.CaseType?.FriendlyName);
            summaryBuilder.AppendLine("Examiner: " + summary.Examiner);
            summaryBuilder.AppendLine("User: " + summary.UserName);
            summaryBuilder.AppendLine("Host Name: " + summary.HostName);
            summaryBuilder.AppendLine("Description: " + summary.CaseDescription);

            // The extra case description line appears only when the summary reports the
            // integration as enabled.
            if (summary.AtlasEnabled)
            {
                summaryBuilder.AppendLine("Zaldaro One Case Description: " + summary.AtlasCaseDescription);
            }

            // The generation time is the local clock, so it is formatted without a UTC conversion.
            summaryBuilder.AppendLine("Case Information Generated At: " + FormatDatetime(DateTime.Now, false));
            summaryBuilder.AppendLine($"Operating System: {Environment.OSVersion}");
            summaryBuilder.AppendLine($"Runtime Version: {Environment.Version}");
            summaryBuilder.AppendLine();

            AppendHeading(summaryBuilder, "Settings:", '=');

            // A drive name line is written only when the helper returns a non-empty name. The
            // drive type line for each folder is always written.
            var outputDriveName = DriveHelper.GetDriveNameFromPath(summary.OutputFolder);
            var imageDriveName = DriveHelper.GetDriveNameFromPath(summary.ImageOutputPath);
            summaryBuilder.AppendLine("Output Folder: " + summary.OutputFolder);
            if (!string.IsNullOrEmpty(outputDriveName))
            {
                summaryBuilder.AppendLine("Output Folder Drive Name: " + outputDriveName);
            }

            summaryBuilder.AppendLine(
                $"Output Folder Drive Type: {DriveHelper.GetDriveTypeOfPath(summary.OutputFolder)}");
            summaryBuilder.AppendLine("Image Folder: " + summary.ImageOutputPath);
            if (!string.IsNullOrEmpty(imageDriveName))
            {
                summaryBuilder.AppendLine("Image Folder Drive Name: " + imageDriveName);
            }

            summaryBuilder.AppendLine(
                $"Image Folder Drive Type: {DriveHelper.GetDriveTypeOfPath(summary.ImageOutputPath)}");

            summaryBuilder.AppendLine($"Search archives: {summary.SearchArchives}");
            summaryBuilder.AppendLine($"Search mobile backups: {summary.SearchMobileBackups}");
            summaryBuilder.AppendLine($"Max nested container depth: {summary.MaxNestedContainerDepth}");
            summaryBuilder.AppendLine($"Keywords entered: {summary.KeywordCount}");
            summaryBuilder.AppendLine($"Keyword regex count: {summary.KeywordRegexCount}");
            summaryBuilder.AppendLine($"Remove duplicates enabled: {summary.DeDupingOn}");
            // Arm order matters: the { } pattern matches every non-null mode, including Exclude,
            // so Exclude must be tested first. A null mode falls through to "Off".
            var privilegedContentDescription = summary.PrivilegedContentMode switch
            {
                Model.Case.PrivilegedContentMode.Exclude => "Exclude privileged content from the case",
                { } => "Tag privileged content for review in Examine",
                _ => "Off"
            };
            summaryBuilder.AppendLine("Privileged content: " + privilegedContentDescription);
            // Exclude mode prints the total keyword count and the regex count. Tag mode groups
            // keywords by TagName and prints three lines per tag, in order of each tag's first
            // appearance. Any other mode adds nothing here.
            if (summary.PrivilegedContentMode is {} mode)
            {
                switch (mode)
                {
                    case Model.Case.PrivilegedContentMode.Exclude:
                        summaryBuilder.AppendLine($"Privileged content keywords entered: {summary.PrivilegedContentKeywords.Count()}");
                        summaryBuilder.AppendLine($"Privileged content keyword regex count: {summary.PrivilegedContentKeywords.Count(x => x.Regex)}");
                        break;
                    case Model.Case.PrivilegedContentMode.Tag:
                        // For example, keywords tagged X, Y, X give two groups: X with 2 keywords,
                        // then Y with 1.
                        foreach (var keywordGroup in summary.PrivilegedContentKeywords.GroupBy(x => x.TagName))
                        {
                            summaryBuilder.AppendLine($"Privileged content keywords tag: {keywordGroup.Key}");
                            summaryBuilder.AppendLine($"{keywordGroup.Key} keywords entered: {keywordGroup.Count()}");
                            summaryBuilder.AppendLine($"{keywordGroup.Key} keyword regex count: {keywordGroup.Count(x => x.Regex)}");
                        }
                        break;
                }
            }

            // These lines are written only in a corporate mode. The attack-scanning line is also
            // gated by its own feature flag.
            if (_axiomModeProvider.IsAnyCorporateMode())
            {
                summaryBuilder.AppendLine($"YARA rule sets selected: {summary.YaraRuleFilesCount}");
                if (_featureManager[FEATURE_MITREATTACK].Enabled) summaryBuilder.AppendLine($"MITRE ATT&CK Scanning: {summary.MitreAttackScanningEnabled}");
                summaryBuilder.AppendLine(
                    $"Dell Credant/Dell Data Protection Encryption Enabled: {summary.FbeEnabled}");
            }

            // Only add the OCR feature when it is enabled and a license is returned
            if (ZaldaroOCR.IsLicensed && summary.OcrStatusDescription != null)
            {
                summaryBuilder.AppendLine("Extract text from files (OCR): " + summary.OcrStatusDescription);
            }

            summaryBuilder.AppendLine($"Ignore non-relevant files by hash value: {summary.SkipFilesByHashEnabled}");
            summaryBuilder.AppendLine($"Tag known files by matching hash value: {summary.TagFilesByMatchingHash}");
            summaryBuilder.AppendLine(
                $"Categorize Pictures and Videos by hash value: {summary.PictureCategorizationEnabled}");
            summaryBuilder.AppendLine($"Analyze chats with Zaldaro.AI: {summary.ChatClassifiersEnabled}");
            summaryBuilder.AppendLine($"Analyze pictures with Zaldaro.AI: {summary.PictureClassifiersEnabled}");
            summaryBuilder.AppendLine($"PhotoDNA matching distance threshold: {summary.PhotoDNADistanceThreshold}");
            summaryBuilder.AppendLine($"Dynamic app finder enabled: {summary.DafEnabled}");
            summaryBuilder.AppendLine($"Artifact Processing Mode: {summary.SearchingMode}");
            // The window bounds are nullable, and a null bound leaves the text after the label
            // empty. Invariant culture keeps the text the same on every machine locale.
            summaryBuilder.AppendLine(
                $"Artifact Hit Filter Time Window Start: {summary.ArtifactHitFilterTimeWindowStart?.ToString(CultureInfo.InvariantCulture)}");
            summaryBuilder.AppendLine(
                $"Artifact Hit Filter Time Window End: {summary.ArtifactHitFilterTimeWindowEnd?.ToString(CultureInfo.InvariantCulture)}");
            summaryBuilder.AppendLine(
                $"Artifact Hit Filter Include No Date Time Hits: {summary.ArtifactHitFilterIncludeNoDateTimeHits}");
            summaryBuilder.AppendLine($"Case logo configured: {summary.LogoSet}");
            summaryBuilder.AppendLine($"Acquire image segmentation enabled: {summary.ImageSegmentationEnabled}");
            summaryBuilder.AppendLine($"Acquire image segmentation size: {summary.SegmentSize}");
            summaryBuilder.AppendLine($"Acquire image hashing enabled: {summary.ImageHashingEnabled}");
            summaryBuilder.AppendLine("Acquire image compression type: " + summary.AcquireCompressionType);
            summaryBuilder.AppendLine($"Acquire device cleanup enabled: {summary.AcquireCleanup}");
            summaryBuilder.AppendLine("Search Alerts entered: " + summary.SearchAlertCount);
            // The integration line depends on the feature flag, unlike the description line above,
            // which depends on the summary's own value.
            if (_featureManager[AtlasIntegrationFeature].Enabled)
            {
                summaryBuilder.AppendLine($"Zaldaro One Integration enabled: {summary.AtlasEnabled}");
            }

            summaryBuilder.AppendLine();

            // The selected categories are printed one per line, under a dashed sub-heading.
            if (summary.ChatClassifiersEnabled)
            {
                AppendHeading(summaryBuilder, "Zaldaro.AI chat categories:", '-');
                summaryBuilder.AppendLine(string.Join("\n", summary.SelectedChatClassifiers) ?? "");
                summaryBuilder.AppendLine();
            }

            if(summary.PictureClassifiersEnabled)
            {
                AppendHeading(summaryBuilder, "Zaldaro.AI picture categories:", '-');
                summaryBuilder.AppendLine(string.Join("\n", summary.SelectedPictureClassifiers) ?? "");
                summaryBuilder.AppendLine();
            }

            AppendHeading(summaryBuilder, "Search items selected:", '=');
            summaryBuilder.AppendLine();

            // These maps record, for each platform, whether its backlog flags include iOS or
            // Android backups. They are used below to add pseudo-sources to that platform's list.
            var platformUsesIosBackups = new Dictionary<Platform, bool>();
            var platformUsesAndroidBackups = new Dictionary<Platform, bool>();

            foreach (var platformBackup in summary.BacklogItemsToSearch)
            {
                platformUsesIosBackups[platformBackup.Key] =
                    platformBackup.Value.HasFlag(BacklogItem.IosBackup);
                platformUsesAndroidBackups[platformBackup.Key] =
                    platformBackup.Value.HasFlag(BacklogItem.AndroidBackup);
            }

            // The consent line appears only when consent has a value at all. A false value is
            // still printed.
            if (summary.HasConsent is not null)
            {
                summaryBuilder.AppendLine($"Has Consent to Acquire Cloud: {summary.HasConsent}");
                summaryBuilder.AppendLine();
            }

            // For each platform, empty item names are dropped, backup entries are added as needed,
            // and the list is sorted, then printed without duplicates. For example, the items "b",
            // "", "a" with the iOS flag set print "a", "b", "iOS Backups".
            foreach (var platformSources in summary.SearchItems)
            {
                var platform = platformSources.Key;
                var sources = platformSources.Value.Where(item => !string.IsNullOrEmpty(item)).ToList();
                // Platforms with no backlog entry get no backup lines. Ones whose flags are
                // cleared are handled the same way.
                if (platformUsesIosBackups.TryGetValue(platform, out var useIosBackups))
                {
                    if (useIosBackups)
                    {
                        sources.Add("iOS Backups");
                    }
                }
                if (platformUsesAndroidBackups.TryGetValue(platform, out var useAndroidBackups))
                {
                    if (useAndroidBackups)
                    {
                        sources.Add("Android Backups");
                    }
                }

                // List<string>.Sort uses the default comparer, which compares using the current
                // culture, so the order of names can differ between locales.
                sources.Sort();

                AppendHeading(summaryBuilder, $"Platform: {platform}", '-');
                foreach (var sourceName in sources.Distinct())
                {
                    summaryBuilder.AppendLine(sourceName);
                }

                summaryBuilder.AppendLine();
            }

            StreamWriter sw = new StreamWriter(outStream);
            sw.Write(summaryBuilder);
            sw.Flush();

            // The flag is set only after the flush succeeds. An exception earlier in this method
            // leaves it false, so the next WriteSummary call tries the section again.
            _preSummaryWritten = true;
        }

        /// <summary>
        /// This overload uses the same file and append mode as the other path overloads, and it
        /// does not touch the pre-scan flag.
        /// </summary>
        public void WritePostScanSummary(ICaseSummary summary, string outputPath)
        {
            var infoPath = Path.Combine(outputPath, Filename);
            using (var stream = new FileStream(infoPath, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                WritePostScanSummary(summary, stream);
            }
        }

        /// <summary>
        /// Writes one block per search definition: source, evidence number, memory profiles when
        /// one is selected, searches, and the keychain path when one is set.
        /// </summary>
        public void WritePostScanSummary(ICaseSummary summary, Stream outStream)
        {
            StringBuilder summaryBuilder = new StringBuilder();

            foreach (var searchDefinition in summary.Searches)
            {
                AppendHeading(summaryBuilder, "Selected source:", '=');
                summaryBuilder.AppendLine(searchDefinition.Source);
                summaryBuilder.AppendLine("Evidence number: " + searchDefinition.EvidenceNumber);

                if (searchDefinition.SelectedMemoryProfile is { })
                {
                    WriteMemoryProfiles(summaryBuilder, searchDefinition);
                }
                else
                {
                    // Without profiles, a single blank line keeps the spacing before the searches
                    // heading the same as in the profile case.
                    summaryBuilder.AppendLine();
                }

                AppendHeading(summaryBuilder, "Searches selected:", '-');
                foreach (var search in searchDefinition.SearchTypes)
                {
                    summaryBuilder.AppendLine(search);
                }

                summaryBuilder.AppendLine();

                if (!string.IsNullOrEmpty(searchDefinition.KeychainPath))
                {
                    AppendHeading(summaryBuilder, "Keychain selected:", '-');
                    summaryBuilder.AppendLine(searchDefinition.KeychainPath);
                    summaryBuilder.AppendLine();
                }
            }

            var postSummaryWriter = new StreamWriter(outStream);
            postSummaryWriter.Write(summaryBuilder);
            postSummaryWriter.Flush();
        }

        /// <summary>
        /// The selected profile is written first and marked Selected: True. The method stops there
        /// when there is no profile list, or when every listed profile equals the selected one.
        /// Otherwise every other profile follows with Selected: False. For example, the list A, B,
        /// A with A selected prints A, then B.
        /// </summary>
        private static void WriteMemoryProfiles(StringBuilder summaryBuilder, ISearchDefinitionSummary search)
        {
            summaryBuilder.AppendLine();

            AppendHeading(summaryBuilder, "Memory Profiles", '-');

            WriteMemoryProfile(summaryBuilder, search.SelectedMemoryProfile, true);

            // Equality here uses Equals, so a profile equal to the selected one is not printed a
            // second time, even when it is a separate object.
            if (search.AllMemoryProfiles is not { } || search.AllMemoryProfiles.All(x => x.Equals(search.SelectedMemoryProfile)))
            {
                return;
            }

            foreach (var memoryProfile in search.AllMemoryProfiles.Where(x => !x.Equals(search.SelectedMemoryProfile)))
            {
                WriteMemoryProfile(summaryBuilder, memoryProfile, false);
            }
        }

        /// <summary>
        /// The KDBG line appears only when an address is set. Each raw key can map to several
        /// values, and each value gets its own "key: value" line.
        /// </summary>
        private static void WriteMemoryProfile(StringBuilder summaryBuilder, IMemoryProfile memoryProfile,
            bool selectedProfile)
        {
            summaryBuilder.AppendLine("Profile: " + memoryProfile.Name);
            if (!string.IsNullOrEmpty(memoryProfile.KdbgAddress))
            {
                summaryBuilder.AppendLine("KDBG Address: " + memoryProfile.KdbgAddress);
            }

            summaryBuilder.AppendLine($"Selected: {selectedProfile}");
            summaryBuilder.AppendLine($"Recommended: {memoryProfile.IsRecommended()}");
            foreach (var vp in memoryProfile.RawValues)
            {
                foreach (var v in vp.Value)
                {
                    summaryBuilder.AppendLine(vp.Key + ": " + v);
                }
            }

            summaryBuilder.AppendLine();
        }

        /// <summary>
        /// The underline has the same length as the heading. For example, "Summary:" has 8
        /// characters, so with '=' its underline is "========".
        /// </summary>
        private static void AppendHeading(StringBuilder sb, string heading, char line)
        {
            sb.AppendLine(heading);
            sb.AppendLine(MakeBar(line, heading.Length));
        }

        /// <summary>
        /// n is 0 for an empty heading or input, which yields an empty string. A negative n makes
        /// the string constructor throw.
        /// </summary>
        private static string MakeBar(char c, int n)
        {
            return new string(c, n);
        }

        /// <summary>
        /// Each image gets a dashed heading with its file name and start and end times converted
        /// from UTC. The block then takes one of three forms, chosen by how many result sets the
        /// image has.
        /// </summary>
        private void WriteImageVerificationResults(ICaseSummary summary, StringBuilder summaryBuilder)
        {
            AppendHeading(summaryBuilder, "Verified Images:", '=');
            foreach (var image in summary.VerifiedImages)
            {
                var imageFileName = Path.GetFileName(image.ImagePath);
                // Path.GetFileName returns null for a null path, and that falls back to an empty
                // heading.
                AppendHeading(summaryBuilder, imageFileName ?? "", '-');

                summaryBuilder.AppendLine("Verification Started: " + FormatDatetime(image.StartDateTime, true));
                summaryBuilder.AppendLine("Verification Finished: " + FormatDatetime(image.EndDateTime, true));

                if (image.ImageResults.Count == 0)
                {
                    summaryBuilder.AppendLine("Overall Outcome: NO HASH PROVIDED");
                }
                else if (image.ImageResults.Count == 1)
                {
                    // With exactly one result set, a null HashResults skips the rest of this
                    // image, including its closing blank line.
                    var imageHashResults = image.ImageResults.FirstOrDefault()?.HashResults;
                    if (imageHashResults is null)
                    {
                        continue;
                    }
                    // Only hashes with a stored value are printed. Each prints the stored hash,
                    // the calculated hash and a MATCH or DO NOT MATCH line for its type.
                    foreach (var imageHashResult in imageHashResults.Where(x => !x.StoredHash.Equals(string.Empty, StringComparison.OrdinalIgnoreCase)))
                    {
                        summaryBuilder.AppendLine($"{imageHashResult.HashType} Image Hash: {imageHashResult.StoredHash}");
                        summaryBuilder.AppendLine($"{imageHashResult.HashType} Verification Hash: {imageHashResult.CalculatedHash}");
                        summaryBuilder.AppendLine($"{imageHashResult.HashType} Outcome: {(imageHashResult.Verified ? "MATCH" : "DO NOT MATCH")}");
                    }

                    // The overall outcome comes from the image's own Verified flag, not from the
                    // per-hash lines. It reads NO HASH PROVIDED only when the hash list is empty.
                    summaryBuilder.AppendLine(imageHashResults.Count == 0
                        ? "Overall Outcome: NO HASH PROVIDED"
                        : "Overall Outcome: " + (image.Verified ? "MATCH" : "DO NOT MATCH"));

                    // When the image as a whole failed but an individual hash matched, a note is
                    // added for that hash type.
                    foreach (var imageHashResult in imageHashResults.Where(x => !x.StoredHash.Equals(string.Empty)))
                    {
                        if (!image.Verified && imageHashResult.Verified)
                        {
                            summaryBuilder.AppendLine();
                            summaryBuilder.AppendLine($"{imageHashResult.HashType} hashes match but image may be corrupt");
                        }
                    }
                }
                else if (image.ImageResults.Count > 1)
                {
                    // With several result sets, a file passes only when every one of its hash
                    // results verified. A file with no hash results counts as passed. For example,
                    // three files where the second has one mismatch give Passed 2, Failed 1, with
                    // the second file's name listed.
                    var totalPassed = 0;
                    var totalFailed = 0;
                    var failedImageResults = new List<string>();

                    foreach (IVerifiedImageResults imageResults in image.ImageResults)
                    {
                        bool resultsPassed = true;
                        foreach (var imageHashResult in imageResults.HashResults)
                        {
                            if (!imageHashResult.Verified)
                            {
                                resultsPassed = false;
                            }
                        }

                        if (resultsPassed)
                        {
                            totalPassed++;
                        }
                        else
                        {
                            totalFailed++;
                            failedImageResults.Add(imageResults.FileName);
                        }
                    }

                    summaryBuilder.AppendLine($"Total Files Passed: {totalPassed}");
                    summaryBuilder.AppendLine($"Total Files Failed: {totalFailed}");
                    // The failed-files label is written even when no file failed, and the list
                    // under it is then empty.
                    summaryBuilder.AppendLine($"Failed Files:");
                    foreach (var failedFileName in failedImageResults)
                    {
                        summaryBuilder.AppendLine(failedFileName);
                    }

                    // As in the single-set case, the overall outcome comes from image.Verified
                    // rather than from the pass and fail counts.
                    summaryBuilder.AppendLine("Overall Outcome: " + (image.Verified ? "MATCH" : "DO NOT MATCH"));
                }

                summaryBuilder.AppendLine();
            }
        }

        /// <summary>
        /// When convertFromUtc is true, the value is treated as UTC and shifted to the local zone.
        /// The local zone's id is then appended, and its form depends on the platform. The month
        /// name comes from the current culture, because no format provider is passed.
        /// </summary>
        private string FormatDatetime(DateTime datetime, bool convertFromUtc)
        {
            if (convertFromUtc)
            {
                datetime = TimeZoneInfo.ConvertTimeFromUtc(datetime, TimeZoneInfo.Local);
            }

            return datetime.ToString(DateFormat) + " " + TimeZoneInfo.Local.Id;
        }
    }
}
