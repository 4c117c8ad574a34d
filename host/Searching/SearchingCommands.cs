using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Application.Search.Settings;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Telemetry;
using Zaldaro.Pinvokes.SafeNative;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Host.Searching
{
    /// <summary>
    /// Commands of the searching jobs.
    /// </summary>
    public sealed partial class SearchingCommands : ICommandGroup
    {
        private readonly SearchRigFactory _rigs;
        private readonly HunterSearchManagerFactory _hunterSearchManagerFactory;
        private readonly SearchInfoInitializer _searchInfoInitializer;
        private readonly FileEnumeratorFactory _fileEnumeratorFactory;
        private readonly IImageSearchDefinitionFactory _imageDefinitionFactory;
        private readonly IFileFolderSearchDefinitionFactory _folderDefinitionFactory;
        private readonly IDiskModelFactory _diskModelFactory;

        public SearchingCommands(SearchRigFactory rigs, HunterSearchManagerFactory hunterSearchManagerFactory,
            SearchInfoInitializer searchInfoInitializer, FileEnumeratorFactory fileEnumeratorFactory,
            IImageSearchDefinitionFactory imageDefinitionFactory, IFileFolderSearchDefinitionFactory folderDefinitionFactory,
            IDiskModelFactory diskModelFactory)
        {
            _rigs = rigs;
            _hunterSearchManagerFactory = hunterSearchManagerFactory;
            _searchInfoInitializer = searchInfoInitializer;
            _fileEnumeratorFactory = fileEnumeratorFactory;
            _imageDefinitionFactory = imageDefinitionFactory;
            _folderDefinitionFactory = folderDefinitionFactory;
            _diskModelFactory = diskModelFactory;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            // Each number is the count of required arguments in its usage text. Optional arguments
            // are checked against args.Length by the command itself.
            table["scan"] = new Command("<evidence folder or raw image> <case folder> [threads] [settings.ini]", 2, Scan);
            table["dedupe"] = new Command("<evidence folder> <case folder> <evidence number>", 3, Dedupe);
            table["hitactions"] = new Command("<evidence folder> <case folder>", 2, HitActions);
            table["privileged"] = new Command("<evidence folder> <case folder> <keyword> <exclude|tag>", 4, Privileged);
            AddJobCommands(table);
        }

        /// <summary>
        /// Scans a folder or image end to end and writes its hits into the case; the search
        /// environment of the settings file (hibernation) is committed around the search and rolled back, the
        /// telemetry metrics hear scan start, case-writing start and completion, and the case summary filled from
        /// what the scan produced is written as text and XML.
        /// </summary>
        private int Scan(string[] args, TextWriter output)
        {
            // Two worker threads unless a count is given; a non-numeric count throws from
            // int.Parse.
            int threads = args.Length > 2 ? int.Parse(args[2]) : 2;
            string previousSettings = IniAndCaseSettings.SettingsFilePath;
            try
            {
                if (args.Length > 3)
                {
                    // Resolved against the current directory at this point.
                    IniAndCaseSettings.SettingsFilePath = Path.GetFullPath(args[3]);
                }
                output.WriteLine($"settings: {IniAndCaseSettings.SettingsFilePath}, DisableHibernation {IniAndCaseSettings.GetValue("DisableHibernation") ?? "(none)"}");
                using (var rig = _rigs.Open(Path.GetFullPath(args[1]), threads))
                {
                    var definitions = Definitions(args[0], null, output, true);
                    if (definitions == null)
                    {
                        return 1;
                    }
                    return ScanWithReports(rig, definitions, output);
                }
            }
            finally
            {
                // SettingsFilePath is static, so the previous path is put back even when the scan
                // throws. The rig is disposed before this runs. Without it, later commands in the
                // same process would read this scan's settings file.
                IniAndCaseSettings.SettingsFilePath = previousSettings;
            }
        }

        private int ScanWithReports(SearchRig rig, List<SearchDefinition> definitions, TextWriter output)
        {
            // Lines already in the telemetry log are counted so that only the lines this scan adds
            // are printed at the end. A log that does not exist yet counts as 0.
            int telemetryBefore = File.Exists(rig.Telemetry.LogFilePath) ? File.ReadAllLines(rig.Telemetry.LogFilePath).Length : 0;
            rig.ScanDefinition.SearchDefinitions = definitions;
            var registrar = new ScanTelemetryMetricRegistrarFactory(true).Create(rig.Telemetry, rig.Telemetry, rig.Telemetry, rig.Logger);
            var start = DateTime.Now;
            registrar.OnScanStarting(this, new ScanStartingEventArgs(rig.ScanDefinition, rig.Settings));
            var environment = rig.Configuration.SearchEnvironmentBuilder;
            output.WriteLine($"hibernation before: {Hibernation()}");
            int code;
            // Commit stays outside the try: Rollback runs only once Commit has returned, and from
            // then on even when the scan throws.
            environment.Commit();
            try
            {
                output.WriteLine($"hibernation during: {Hibernation()}");
                rig.Cpu.Start();
                rig.Ram.Start();
                registrar.OnCaseWritingStarting(this, new CaseWritingStartedEventArgs(rig.CaseWriter.FilesWithHashImporter));
                code = RunScan(rig, definitions, output, true);
                rig.Cpu.Stop();
                rig.Ram.Stop();
            }
            finally
            {
                environment.Rollback();
            }
            output.WriteLine($"hibernation after: {Hibernation()}");

            var summary = (CaseSummary)rig.Configuration.CaseSummary;
            // Any nonzero code from RunScan is recorded as Failed; only 0 becomes
            // ExitCodeSucceeded.
            FillSummary(summary, rig, definitions, start, code == 0 ? ScanStatus.ExitCodeSucceeded : ScanStatus.Failed);
            foreach (var writer in rig.Configuration.CaseSummaryWriters)
            {
                writer.WriteSummary(summary, null, rig.CaseWriter.Scan, rig.CaseFolder);
                writer.WritePostScanSummary(summary, rig.CaseFolder);
            }
            // Raised after every summary writer ran, with the outcome and end time that
            // FillSummary set.
            registrar.OnScanCompleted(this, new ScanCompletedEventArgs(rig.CaseWriter, rig.CaseFolder, rig.Configuration.SearchApplicationConfig,
                rig.ScanDefinition, rig.Settings, summary.ArtifactHits, new Zaldaro.Model.Case.ScanCompleteDetails(summary.Outcome, start, summary.EndTime), summary));
            foreach (var result in summary.Results)
            {
                output.WriteLine($"result: {result.Category} / {result.Artifact}: {result.Count} (evidence {result.ParentEvidenceNumber})");
            }
            // Sorted so the report list prints in the same order on every run.
            foreach (var report in Directory.GetFiles(rig.CaseFolder, "Case Information.*").OrderBy(f => f))
            {
                output.WriteLine($"wrote: {report}");
            }
            output.WriteLine($"telemetry metrics: {registrar.Metrics.Count}");
            foreach (var line in File.ReadAllLines(rig.Telemetry.LogFilePath).Skip(telemetryBefore))
            {
                output.WriteLine($"telemetry: {line}");
            }
            return code;
        }

        /// <summary>The case summary of the scan: the case, the searches and the results, counts and times it produced.</summary>
        private static void FillSummary(CaseSummary summary, SearchRig rig, List<SearchDefinition> definitions, DateTime start, ScanStatus outcome)
        {
            var caseInfo = rig.ScanDefinition.CaseInfo;
            summary.OutputFolder = rig.CaseFolder;
            summary.ImageOutputPath = rig.CaseFolder;
            summary.CaseNumber = caseInfo.CaseNumber;
            summary.CaseType = caseInfo.CaseType;
            summary.Examiner = caseInfo.ExaminerName;
            summary.CaseDescription = caseInfo.Notes;
            summary.ProductName = rig.Configuration.SearchApplicationConfig.ApplicationName;
            summary.UserName = Environment.UserName;
            summary.HostName = Environment.MachineName;
            summary.Scan = rig.CaseWriter.Scan;
            summary.SearchingMode = rig.ScanDefinition.SearchingMode;
            // DeDupingOn is true only for the exact, case-sensitive value "yes".
            summary.DeDupingOn = Zaldaro.Application.Ief.Api.Settings.SearchSettings.Instance.RemoveDupes.Value == "yes";
            summary.BacklogItemsToSearch = rig.ScanDefinition.BacklogItemsToSearch;
            // An empty keyword list and counter: this summary reports no privileged-content
            // screening.
            summary.PrivilegedContentKeywords = new List<Zaldaro.Axiom.Common.Keywords.ITaggableKeyword>();
            summary.PrivilegedContentKeywordMatchCounter = new Dictionary<Zaldaro.Axiom.Common.Keywords.ITaggableKeyword, int>();
            foreach (var selection in rig.ScanDefinition.ArtifactSelection)
            {
                summary.SearchItems[selection.Key] = selection.Value.Select(a => a.Descriptor.Name.FriendlyValue).ToList();
            }
            foreach (var definition in definitions)
            {
                // Folder definitions set CaseSourcePath; SourcePath is the fallback for
                // definitions that leave it null.
                var search = new SearchDefinitionSummary { Source = definition.LocationInfo.CaseSourcePath ?? definition.LocationInfo.SourcePath, EvidenceNumber = definition.LocationInfo.EvidenceNumber };
                foreach (var searchType in definition.SearchTypes)
                {
                    search.SearchTypes.Add(searchType.ToString());
                }
                summary.Searches.Add(search);
            }

            summary.StartTime = start;
            // Taken after RunScan and the environment rollback, so EndTime minus StartTime can
            // differ from SearchDuration, which comes from the search status.
            summary.EndTime = DateTime.Now;
            summary.SearchDuration = rig.Status.ElapsedTime;
            summary.Outcome = outcome;
            summary.ArtifactHits = rig.CaseWriter.ArtifactWriter.ArtifactHits;
            // Both source counts are row totals of the whole case.
            summary.SourceInformation = new ScanSourceInformation
            {
                SourceCount = (ulong)rig.CountRows("source"),
                SourceAttributeCount = (ulong)rig.CountRows("source_attribute"),
            };
            // The hit counts are static in CaseArtifactWriter (one scan a process): only this scan's evidence is counted.
            var evidenceNumbers = definitions.Select(d => d.LocationInfo.EvidenceNumber).ToList();
            foreach (var evidence in summary.ArtifactHits.Hits.Where(h => evidenceNumbers.Contains(h.Key.EvidenceItem)))
            {
                foreach (var artifact in evidence.Value)
                {
                    var descriptor = artifact.Key.Artifact.Descriptor;
                    // Each artifact's count sums parsed plus carved over all its hunters: hunters
                    // with 3+1 and 2+0 give 6.
                    var count = artifact.Value.ArtifactResults.Values.Sum(h => (int)(h.Parsed + h.Carved));
                    // The category falls back to the artifact's application group, and is null
                    // when neither group is set.
                    summary.Results.Add((descriptor.Group?.Description.FriendlyValue ?? artifact.Key.Artifact.Application?.Group?.Description.FriendlyValue,
                        descriptor.Name.FriendlyValue, count, evidence.Key.EvidenceItem));
                }
            }
        }

        private static string Hibernation()
        {
            // kernel32 offers only SetHibernationState, which returns the previous state: setting it back reads it.
            bool state = kernel32.SetHibernationState(true);
            // Puts the previous state straight back. Between the two calls hibernation is enabled,
            // whatever it was before.
            kernel32.SetHibernationState(state);
            return state ? "enabled" : "disabled";
        }

        /// <summary>
        /// Scans a folder into a case under the given evidence number; evidence the case already holds is searched
        /// again with its sources and hit hashes reloaded, so that hits found by earlier scans (of earlier runs) are duplicates.
        /// </summary>
        private int Dedupe(string[] args, TextWriter output)
        {
            using (var rig = _rigs.Open(Path.GetFullPath(args[1]), 2))
            {
                var provider = rig.CaseWriter.ManagerProvider;
                // Root sources whose id no longer resolves are dropped; the count is only printed.
                var roots = provider.Source.GetSourceEvidenceByCase(rig.CaseWriter.CaseInfo)
                    .Select(e => provider.Source.GetBySourceId(e.SourceId)).Where(s => s != null).ToList();
                output.WriteLine($"earlier root sources: {roots.Count}");
                // The given evidence number lets RunScan find the case's earlier evidence with
                // that number and reload its sources. A folder keeps the number exactly as given.
                return RunScan(rig, args[0], args[2], output, false);
            }
        }

        /// <summary>Scans a folder with a hit-found action that counts the stored hits and their fragments.</summary>
        private int HitActions(string[] args, TextWriter output)
        {
            var action = new CountingHitAction();
            using (var rig = _rigs.Open(Path.GetFullPath(args[1]), 2, new[] { action }))
            {
                // A null evidence number makes this scan new evidence with a generated number.
                int code = RunScan(rig, args[0], null, output, false);
                output.WriteLine($"actions run: {action.Hits} hits, {action.Fragments} fragments");
                // Sorted because the key order of the concurrent dictionary is not fixed.
                foreach (var name in action.FragmentNames.OrderBy(n => n))
                {
                    output.WriteLine($"fragment: {name}");
                }
                return code;
            }
        }

        /// <summary>Scans a folder screening (exclude) or tagging (tag) hits whose text holds the keyword.</summary>
        private int Privileged(string[] args, TextWriter output)
        {
            string mode = args[3];
            using (var rig = _rigs.Open(Path.GetFullPath(args[1]), 2))
            {
                var tag = rig.CaseWriter.ManagerProvider.Tag.CreateTagForCase(rig.CaseWriter.CaseInfo, "Privileged", "Privileged content",
                    System.Drawing.Color.Red, Zaldaro.Axiom.Model.Case.Api.Tags.TagType.CustomMulti);
                // One literal keyword (HostKeyword.Regex is false), tied to the tag created above.
                var filter = new Zaldaro.Engine.ArtifactProcessing.PrivilegedContentFilter(new[] { (args[2], (Zaldaro.Axiom.Common.Keywords.ITaggableKeyword)new HostKeyword(args[2], tag.Name), tag) });
                if (mode == "exclude")
                {
                    rig.CaseWriter.ArtifactWriter.SetupPrivilegedContentExclusion(filter);
                }
                else if (mode == "tag")
                {
                    rig.CaseWriter.ArtifactWriter.SetupPrivilegedContentTagging(filter);
                }
                else
                {
                    output.WriteLine("error: mode is exclude or tag");
                    return 1;
                }
                int code = RunScan(rig, args[0], null, output, false);
                // Counts the hit_tag rows of the whole case, not only those of this scan.
                output.WriteLine($"tagged hits: {rig.CountRows("hit_tag")}");
                return code;
            }
        }

        private int RunScan(SearchRig rig, string evidencePath, string evidenceNumber, TextWriter output, bool all)
        {
            var definitions = Definitions(evidencePath, evidenceNumber, output, all);
            return definitions == null ? 1 : RunScan(rig, definitions, output, all);
        }

        /// <summary>The search definitions of a folder (searched whole) or of each volume of a raw image; null when there is neither.</summary>
        private List<SearchDefinition> Definitions(string evidencePath, string evidenceNumber, TextWriter output, bool all)
        {
            string evidence = Path.GetFullPath(evidencePath);
            var definitions = new List<SearchDefinition>();
            // The folder test comes first, so a path that is a folder is never treated as an
            // image.
            if (Directory.Exists(evidence))
            {
                definitions.Add(FolderDefinition(_folderDefinitionFactory, evidence, new NativeFileSystem(evidence), evidenceNumber));
            }
            else if (File.Exists(evidence))
            {
                // Per-volume messages reach the output only when all is set.
                definitions = ImageDefinitions(evidence, evidenceNumber, SearchType.AllFilesAndFolders, all ? output : TextWriter.Null);
                if (definitions == null)
                {
                    // Only a factory that makes no definitions is an error here. An image whose
                    // volumes all lack a file system gives an empty list instead, which scans
                    // nothing and returns 0.
                    output.WriteLine($"error: the image {evidence} gives no search definitions");
                    return null;
                }
                if (all)
                {
                    output.WriteLine($"file systems in the image: {definitions.Count}");
                }
            }
            else
            {
                output.WriteLine($"error: no folder or image {evidence}");
                return null;
            }
            return definitions;
        }

        private int RunScan(SearchRig rig, List<SearchDefinition> definitions, TextWriter output, bool all)
        {
            string caseFolder = rig.CaseFolder;
            // The status gets the definitions before the farm starts and before StartScan; the job
            // commands keep the same order.
            rig.Status.Initialize(definitions);
            var farm = rig.StartFarm(definitions);
            if (all)
            {
                output.WriteLine($"work farm: {farm.NumberOfWorkers} workers, timeout {farm.ThreadTimeoutInterval.TotalMinutes} min");
            }
            // Hits are counted before and after, so "hits written" covers this run only. Sources
            // and hit hashes are printed as totals for the whole case.
            long hitsBefore = rig.CountRows("hit");
            var searchThreadStopwatch = rig.StopwatchFactory.Create();
            searchThreadStopwatch.Start();
            rig.CaseWriter.StartScan(DateTime.Now);
            foreach (var searchDef in definitions)
            {
                var fileSystem = searchDef.LocationInfo.FileSystem;
                // A hunter manager and searchers are built for each definition, since each
                // definition carries its own platform.
                var hunters = _hunterSearchManagerFactory.Create(new[] { rig.Artifact }, searchDef.Platform, rig.PlatformTranslator);
                var streamSearcher = new StreamSearcher(rig.Logger, rig.Status, farm, rig.StopwatchFactory, null);
                var fileSearcher = new FileSearcher(farm, 100, rig.CaseWriter, streamSearcher, rig.StopwatchFactory, new DatabaseSchemaLogger(),
                    new MimeTypeRetriever(), rig.Status, new Zaldaro.Application.Search.SearchDefinitions.MapDriveSettings(), null,
                    rig.ScanDefinition.SearchingMode, rig.Logger);
                // A re-scan of evidence the case already holds reloads its sources, as the engine sets it (PostProcessingHelper).
                var earlier = rig.CaseWriter.ManagerProvider.Source.GetSourceEvidenceByCase(rig.CaseWriter.CaseInfo)
                    .FirstOrDefault(e => e.EvidenceNumber == searchDef.LocationInfo.EvidenceNumber);
                // The first source evidence of the case with the same number decides. With none,
                // the definition is searched as new evidence.
                if (earlier != null)
                {
                    searchDef.SourceEvidenceId = earlier.SourceEvidenceId;
                    searchDef.ReloadSources = true;
                }
                var searcher = new FileSystemSearcher(fileSystem, fileSearcher, _fileEnumeratorFactory, _searchInfoInitializer, rig.CaseWriter,
                    (ICaseRootSourceWriter)rig.CaseWriter.SourceWriter, new SourceReloader(rig.CaseWriter), farm, rig.Status, null, rig.Logger);
                Exception failure = null;
                // SearchFailed is how a failure reaches this loop. The last reported exception is
                // kept and checked only after Search has completed.
                searcher.SearchFailed += (sender, e) => failure = e.Exception;
                var scanInfo = new ScanInformation<ISource>(s => s.SourceId);
                searcher.Search(scanInfo, searchDef, new IFileSystem[] { fileSystem }, hunters).Wait();
                if (failure != null)
                {
                    output.WriteLine($"error: {failure.GetType().Name}: {failure.Message}");
                    rig.Logger.Error("scan failed", failure);
                    // The first failed definition ends the run with 1, and later definitions are
                    // not searched.
                    return 1;
                }
            }

            rig.Status.FinishCurrentSearchDefinitions();
            rig.Status.CompleteSearch();
            // Failures have already returned by this point, so the scan is always completed as
            // ExitCodeSucceeded here.
            rig.CaseWriter.CompleteScan(DateTime.Now, ScanStatus.ExitCodeSucceeded, out TimeSpan finalizeDuration);
            searchThreadStopwatch.Stop();
            rig.Metrics.AppendSearchThreadSummary(searchThreadStopwatch);
            farm.Stop();
            // The workers add their summaries to the metrics as they exit.
            while (!farm.DidAllWorkersExit(true))
            {
                // Polls every 10 ms, with no time limit, until all workers have exited.
                System.Threading.Thread.Sleep(10);
            }
            output.WriteLine($"sources: {rig.CountRows("source")}");
            output.WriteLine($"hits written: {rig.CountRows("hit") - hitsBefore}");
            output.WriteLine($"hit hashes: {rig.CountRows("hit_hash")}");
            if (all)
            {
                output.WriteLine($"search status: {definitions.Count(d => rig.Status.FinishedSearchDefinitions.Contains(d))} of {definitions.Count} definitions finished, running {rig.Status.IsSearchRunning}, worker timeouts {rig.Status.HadThreadTimeout}, {rig.Status.ElapsedTime.TotalMilliseconds:0} ms");
                foreach (var address in rig.Query("SELECT value FROM hit_fragment WHERE name = 'E-mail Address' ORDER BY value"))
                {
                    output.WriteLine($"hit: {address}");
                }
                foreach (var searchDef in definitions)
                {
                    PrintCounts(rig, searchDef.LocationInfo.EvidenceNumber, output);
                }
                // Written only after the workers exited, so their summaries are in the metrics.
                rig.Metrics.WriteCaseSearchTimes(caseFolder);
                rig.Metrics.WritePerformanceMetrics(caseFolder);
                // The three paths are printed from fixed names and are not checked on disk.
                output.WriteLine($"wrote: {Path.Combine(caseFolder, "Case.mfdb")}");
                output.WriteLine($"wrote: {Path.Combine(caseFolder, "SearchTimes.json")}");
                output.WriteLine($"wrote: {Path.Combine(caseFolder, "PerformanceMetrics.json")}");
            }
            return 0;
        }

        /// <summary>
        /// The definitions the engine's image factory makes of a raw disk image, one a volume, at the custom level with the
        /// given search type; those without a file system (sector-level volumes, unpartitioned space) are left out, since
        /// the file-system search needs one. Null when the factory makes none.
        /// </summary>
        private List<SearchDefinition> ImageDefinitions(string image, string evidenceNumber, SearchType searchType, TextWriter output)
        {
            if (!_imageDefinitionFactory.TryCreateSearchDefinitions(image, Path.GetTempPath(), Platform.Windows, SearchLevel.Custom,
                new[] { searchType }, new[] { @"\" }, Guid.NewGuid(), out var created))
            {
                return null;
            }
            // Without a given number, the base is the file name plus the first 8 hex digits of a
            // new GUID, such as "disk.dd-3f2a9c1b". Each run of the same image is therefore new
            // evidence.
            string evidence = evidenceNumber ?? Path.GetFileName(image) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var definitions = new List<SearchDefinition>();
            foreach (var definition in created.Cast<SearchDefinition>())
            {
                if (definition.LocationInfo.FileSystem == null)
                {
                    output.WriteLine($"not searched, no file system: {definition.LocationInfo.FriendlyName} [{string.Join(", ", definition.SearchTypes)}]");
                    continue;
                }
                definitions.Add(definition);
                // Numbered after the Add, so the first kept volume gets "-1" and skipped volumes
                // take no number. With volumes A (no file system), B and C and base "E7", B is
                // "E7-1" and C is "E7-2". The suffix is added even to a given evidence number, so
                // an image never keeps exactly the number passed in.
                definition.LocationInfo.EvidenceNumber = evidence + "-" + definitions.Count;
            }
            return definitions;
        }

        /// <summary>
        /// One line per hunter of each artifact found under the evidence number; an evidence number
        /// without hits prints nothing.
        /// </summary>
        private static void PrintCounts(SearchRig rig, string evidenceNumber, TextWriter output)
        {
            foreach (var evidence in rig.CaseWriter.ArtifactWriter.ArtifactHits.Hits.Where(h => h.Key.EvidenceItem == evidenceNumber))
            {
                foreach (var artifact in evidence.Value)
                {
                    foreach (var hunter in artifact.Value.ArtifactResults)
                    {
                        output.WriteLine($"count: {evidence.Key.EvidenceItem} {evidence.Key.Platform} {artifact.Key.Artifact.Descriptor.Name.FriendlyValue} {hunter.Key.Name} parsed {hunter.Value.Parsed} carved {hunter.Value.Carved}");
                    }
                }
            }
        }

        /// <summary>The engine's files-and-folders definition of a folder, searching all its files and folders.</summary>
        internal static SearchDefinition FolderDefinition(IFileFolderSearchDefinitionFactory folderDefinitionFactory, string folder, IFileSystem fileSystem, string evidenceNumber)
        {
            var location = new LocationInfo
            {
                // The file system is the folder itself, so the whole source is searched, as a case's folder source.
                Path = new List<string>(),
                CaseSourcePath = folder,
                FileSystem = fileSystem,
                FriendlyName = Path.GetFileName(folder),
                Platform = Platform.Windows,
                Type = LocationSelectItemType.Folder,
                EvidenceNumber = evidenceNumber ?? Path.GetFileName(folder) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8),
            };
            var definition = (SearchDefinition)folderDefinitionFactory.Create(location, Guid.NewGuid());
            // The files-and-folders search type is added on top of whatever the factory created.
            definition.AddSearchTypes(new[] { SearchType.AllFilesAndFolders });
            return definition;
        }
    }
}

namespace Zaldaro.Engine.Host.Searching
{
    using System.Threading;
    using System.Threading.Tasks;
    using Zaldaro.Artifacts.Api.Metadata;
    using Zaldaro.Axiom.Model.Case.Api.Hits;
    using Zaldaro.Axiom.Model.Case.Api.Tags;
    using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
    using Zaldaro.Model.Case;

    /// <summary>The hit-found action the caller adds: counts the stored hits and their fragments.</summary>
    internal sealed class CountingHitAction : IOnArtifactHitFoundAction
    {
        private int _hits;
        private int _fragments;

        public int Hits => _hits;
        public int Fragments => _fragments;
        public System.Collections.Concurrent.ConcurrentDictionary<string, bool> Names { get; } = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();
        public IEnumerable<string> FragmentNames => Names.Keys;

        public Task OnHitAsync(IArtifactMetadata artifact, IScanArtifactHit storedHit, IEnumerable<ICategorizedHitFragment> hitFragments, CancellationToken cancellationToken)
        {
            // Interlocked counters and a concurrent dictionary keep the counts exact when hits
            // arrive on several threads at once.
            Interlocked.Increment(ref _hits);
            foreach (var fragment in hitFragments)
            {
                Interlocked.Increment(ref _fragments);
                // Name and data type form the key, so each distinct pair is listed once, however
                // many fragments share it.
                Names[fragment.Name + " (" + fragment.DataType + ")"] = true;
            }
            // Completes synchronously.
            return Task.FromResult(0);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A privileged-content keyword the examiner enters.</summary>
    internal sealed class HostKeyword : Zaldaro.Axiom.Common.Keywords.ITaggableKeyword
    {
        public HostKeyword(string value, string tagName)
        {
            Value = value;
            TagName = tagName;
        }

        public string Value { get; }
        /// <summary>
        /// The keyword always matches as literal text.
        /// </summary>
        public bool Regex => false;
        public string TagName { get; }
    }
}
