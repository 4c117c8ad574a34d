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
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Host.Searching
{
    /// <summary>
    /// Commands of the searching jobs (E1-E12).
    /// </summary>
    public sealed class SearchingCommands : ICommandGroup
    {
        private readonly SearchRigFactory _rigs;
        private readonly HunterSearchManagerFactory _hunterSearchManagerFactory;
        private readonly SearchInfoInitializer _searchInfoInitializer;
        private readonly FileEnumeratorFactory _fileEnumeratorFactory;

        public SearchingCommands(SearchRigFactory rigs, HunterSearchManagerFactory hunterSearchManagerFactory,
            SearchInfoInitializer searchInfoInitializer, FileEnumeratorFactory fileEnumeratorFactory)
        {
            _rigs = rigs;
            _hunterSearchManagerFactory = hunterSearchManagerFactory;
            _searchInfoInitializer = searchInfoInitializer;
            _fileEnumeratorFactory = fileEnumeratorFactory;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["scan"] = new Command("<evidence folder> <case folder> [threads]", 2, Scan);
        }

        /// <summary>E12: scans a folder end to end and writes its hits into the case.</summary>
        private int Scan(string[] args, TextWriter output)
        {
            string evidence = Path.GetFullPath(args[0]);
            string caseFolder = Path.GetFullPath(args[1]);
            int threads = args.Length > 2 ? int.Parse(args[2]) : 2;
            if (!Directory.Exists(evidence))
            {
                output.WriteLine($"error: no folder {evidence}");
                return 1;
            }

            using (var rig = _rigs.Open(caseFolder, threads))
            {
                var fileSystem = new NativeFileSystem(evidence);
                var searchDef = FolderDefinition(evidence, fileSystem);
                rig.Status.Initialize(new[] { searchDef });
                var farm = rig.StartFarm(new[] { searchDef });
                output.WriteLine($"work farm: {farm.NumberOfWorkers} workers, timeout {farm.ThreadTimeoutInterval.TotalMinutes} min");
                rig.CaseWriter.StartScan(DateTime.Now);
                var hunters = _hunterSearchManagerFactory.Create(new[] { rig.Artifact }, searchDef.Platform, rig.PlatformTranslator);
                var streamSearcher = new StreamSearcher(rig.Logger, rig.Status, farm, rig.StopwatchFactory, null);
                var fileSearcher = new FileSearcher(farm, 100, rig.CaseWriter, streamSearcher, rig.StopwatchFactory, new DatabaseSchemaLogger(),
                    new MimeTypeRetriever(), rig.Status, new Zaldaro.Application.Search.SearchDefinitions.MapDriveSettings(), null,
                    Zaldaro.Model.Case.SearchingMode.ParseAndCarve, rig.Logger);
                var searcher = new FileSystemSearcher(fileSystem, fileSearcher, _fileEnumeratorFactory, _searchInfoInitializer, rig.CaseWriter,
                    (ICaseRootSourceWriter)rig.CaseWriter.SourceWriter, farm, rig.Status, null, rig.Logger);
                Exception failure = null;
                searcher.SearchFailed += (sender, e) => failure = e.Exception;
                var scanInfo = new ScanInformation<ISource>(s => s.SourceId);
                searcher.Search(scanInfo, searchDef, new IFileSystem[] { fileSystem }, hunters).Wait();
                if (failure != null)
                {
                    output.WriteLine($"error: {failure.GetType().Name}: {failure.Message}");
                    rig.Logger.Error("scan failed", failure);
                    return 1;
                }

                rig.Status.CompleteSearch();
                rig.CaseWriter.CompleteScan(DateTime.Now, ScanStatus.ExitCodeSucceeded, out TimeSpan finalizeDuration);
                rig.Metrics.WriteCaseSearchTimes(caseFolder);
                rig.Metrics.WritePerformanceMetrics(caseFolder);
                output.WriteLine($"sources: {rig.CountRows("source")}");
                output.WriteLine($"hits: {rig.CountRows("hit")}");
                output.WriteLine($"hit hashes: {rig.CountRows("hit_hash")}");
                PrintCounts(rig, searchDef.LocationInfo.EvidenceNumber, output);
                output.WriteLine($"wrote: {Path.Combine(caseFolder, "Case.mfdb")}");
                output.WriteLine($"wrote: {Path.Combine(caseFolder, "SearchTimes.json")}");
                output.WriteLine($"wrote: {Path.Combine(caseFolder, "PerformanceMetrics.json")}");
            }
            return 0;
        }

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

        private static SearchDefinition FolderDefinition(string folder, IFileSystem fileSystem)
        {
            var location = new LocationInfo
            {
                Path = new List<string> { folder },
                FileSystem = fileSystem,
                FriendlyName = Path.GetFileName(folder),
                Platform = Platform.Windows,
                Type = LocationSelectItemType.Folder,
                EvidenceNumber = Path.GetFileName(folder) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8),
            };
            return new SearchDefinition(location, new[] { SearchType.AllFilesAndFolders }, SearchDefType.FilesAndFolders);
        }
    }
}
