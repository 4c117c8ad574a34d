using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using SearchInformation = Zaldaro.Application.Search.SearchDefinitions.SearchInformation;

namespace Zaldaro.Engine.Host.Searching
{
    /// <summary>
    /// The commands of the single searching jobs: each opens a case, sets up the search information of a
    /// folder the way the engine does, and runs one part of the search on it.
    /// </summary>
    public sealed partial class SearchingCommands
    {
        private void AddJobCommands(IDictionary<string, Command> table)
        {
            table["farm"] = new Command("<evidence folder> <case folder> [threads]", 2, Farm);
            table["workitem"] = new Command("<parse|parsecarve|carve|path> <evidence folder> <case folder>", 3, WorkItem);
            table["filesearch"] = new Command("<parse|carve|parsecarve> <evidence folder> <case folder>", 3, FileSearch);
            table["paths"] = new Command("<evidence folder> <case folder>", 2, Paths);
            table["hunters"] = new Command("<memory image file> <case folder>", 2, Hunters);
            table["memory"] = new Command("<memory image file> <case folder>", 2, Memory);
            table["blockruns"] = new Command("<raw image> <case folder> <first cluster:count|all>...", 3, BlockRuns);
        }

        /// <summary>Runs one parse work item a file on the work farm and waits for the workers.</summary>
        private int Farm(string[] args, TextWriter output)
        {
            int threads = args.Length > 2 ? int.Parse(args[2]) : 2;
            using (var rig = _rigs.Open(Path.GetFullPath(args[1]), threads))
            {
                var folder = Prepare(rig, args[0], output);
                if (folder == null) return 1;
                int subItems = 0;
                foreach (var (file, info) in folder.Files)
                {
                    var item = new ParsedOnlyWorkItem(file, info, rig.StopwatchFactory, null);
                    // Raised from worker threads, hence Interlocked.
                    item.NewItemStarted += () => Interlocked.Increment(ref subItems);
                    rig.Farm.AddWork(item);
                }
                rig.Farm.WaitForWorkerThreads();
                // Flushed before the hit rows are counted, so buffered hits are included.
                rig.CaseWriter.ArtifactWriter.Flush();
                output.WriteLine($"workers: {rig.Farm.NumberOfWorkers}");
                output.WriteLine($"work items: {folder.Files.Count}");
                output.WriteLine($"sub-items started: {subItems}");
                output.WriteLine($"all workers waiting: {rig.Farm.DidAllWorkersExit(false)}");
                output.WriteLine($"hits written: {rig.CountRows("hit")}");
            }
            return 0;
        }

        /// <summary>Runs one kind of work item over every file of a folder.</summary>
        private int WorkItem(string[] args, TextWriter output)
        {
            string kind = args[0];
            using (var rig = _rigs.Open(Path.GetFullPath(args[2]), 2))
            {
                var folder = Prepare(rig, args[1], output);
                if (folder == null) return 1;
                var bufferPool = new BufferPool(4, 4194304);
                // Incremented from callbacks on worker threads, hence Interlocked.
                int carvingCallbacks = 0;
                foreach (var (file, info) in folder.Files)
                {
                    switch (kind)
                    {
                        case "parse":
                            rig.Farm.AddWork(new ParsedOnlyWorkItem(file, info, rig.StopwatchFactory, null));
                            break;
                        case "parsecarve":
                            rig.Farm.AddWork(new ParsedWorkItem(file, info, (searchInfo, huntStatuses, parsedFile) =>
                            {
                                // The engine's carving callback: the parsed file is carved next, with the parse's hunt statuses.
                                Interlocked.Increment(ref carvingCallbacks);
                                // The carve item uses the file and search information the parse
                                // hands over, not the prepared ones. It is queued without
                                // blocking, from inside running work.
                                rig.Farm.AddWorkNonBlocking(CarveItem(rig, parsedFile, searchInfo, bufferPool, huntStatuses));
                            }, rig.StopwatchFactory, null));
                            break;
                        case "carve":
                            // Carving on its own starts with no hunt statuses.
                            rig.Farm.AddWork(CarveItem(rig, file, info, bufferPool, new List<HuntStatusId>()));
                            break;
                        case "path":
                            rig.Farm.AddWork(new PathWorkItem(info.Path, info));
                            break;
                        default:
                            output.WriteLine("error: the kind is parse, parsecarve, carve or path");
                            // An unknown kind is caught at the first file, after the case was
                            // opened. A folder without files returns 0 for any kind.
                            return 1;
                    }
                }
                // WaitForWorkerThreads is called twice. Parsecarve callbacks queue carve items
                // from running work, after all parse items were queued.
                rig.Farm.WaitForWorkerThreads();
                rig.Farm.WaitForWorkerThreads();
                rig.CaseWriter.ArtifactWriter.Flush();
                output.WriteLine($"work items: {folder.Files.Count} {kind}");
                if (kind == "parsecarve")
                {
                    output.WriteLine($"carving callbacks: {carvingCallbacks}");
                }
                output.WriteLine($"hits written: {rig.CountRows("hit")}");
                PrintCounts(rig, folder.EvidenceNumber, output);
            }
            return 0;
        }

        /// <summary>Probes, parses and carves every file of a folder through FileSearcher and StreamSearcher.</summary>
        private int FileSearch(string[] args, TextWriter output)
        {
            Zaldaro.Model.Case.SearchingMode mode;
            // The mode is checked before the case is opened, so a bad mode leaves no case behind.
            switch (args[0])
            {
                case "parse": mode = Zaldaro.Model.Case.SearchingMode.ParseOnly; break;
                case "carve": mode = Zaldaro.Model.Case.SearchingMode.CarveOnly; break;
                case "parsecarve": mode = Zaldaro.Model.Case.SearchingMode.ParseAndCarve; break;
                default:
                    output.WriteLine("error: the mode is parse, carve or parsecarve");
                    return 1;
            }
            using (var rig = _rigs.Open(Path.GetFullPath(args[2]), 2))
            {
                var folder = Prepare(rig, args[1], output);
                if (folder == null) return 1;
                var chunks = new CountingStreamSearcher(new StreamSearcher(rig.Logger, rig.Status, rig.Farm, rig.StopwatchFactory, null));
                var fileSearcher = new FileSearcher(rig.Farm, 100, rig.CaseWriter, chunks, rig.StopwatchFactory, new DatabaseSchemaLogger(),
                    new MimeTypeRetriever(), rig.Status, new Zaldaro.Application.Search.SearchDefinitions.MapDriveSettings(), null, mode, rig.Logger);
                // File-count progress is started before any file, for the farm's worker count.
                rig.Status.StartSearchTypeFileCount(SearchType.AllFilesAndFolders, rig.Farm.NumberOfWorkers);
                foreach (var (file, info) in folder.Files)
                {
                    // Failed parses are carved after each file rather than once at the end.
                    // FinalizeSearch closes the definition after the last file.
                    fileSearcher.SearchFullFile(file, info, folder.Definition, true);
                    fileSearcher.CarveFailedParsedItems();
                }
                fileSearcher.FinalizeSearch(folder.Definition);
                rig.CaseWriter.ArtifactWriter.Flush();
                output.WriteLine($"files: {folder.Files.Count}");
                output.WriteLine($"streams searched in chunks: {chunks.Streams}");
                // Distinct over the sorted values keeps them sorted.
                output.WriteLine($"mime types: {string.Join(", ", rig.Query("SELECT value FROM source_attribute WHERE name = 'MimeType' ORDER BY value").Distinct())}");
                output.WriteLine($"hits written: {rig.CountRows("hit")}");
                PrintCounts(rig, folder.EvidenceNumber, output);
            }
            return 0;
        }

        /// <summary>Queues every file and folder of a folder as a path work item with its own case source.</summary>
        private int Paths(string[] args, TextWriter output)
        {
            using (var rig = _rigs.Open(Path.GetFullPath(args[1]), 2))
            {
                // No sources are created here, so "sources created" counts only what PathSearcher
                // adds. Files stays empty, so the entries come from the paths instead.
                var folder = Prepare(rig, args[0], output, createSources: false);
                if (folder == null) return 1;
                long sourcesBefore = rig.CountRows("source");
                // Directories are queued before files. The root is left out because Prepare
                // removed it.
                var entries = folder.Directories.Select(d => (IFileSystemEntry)folder.FileSystem.GetDirectory(d))
                    .Concat(folder.FilePaths.Select(f => (IFileSystemEntry)folder.FileSystem.GetFile(f))).ToList();
                new PathSearcher(rig.Farm, rig.CaseWriter.SourceWriter).SearchPaths(entries, folder.SearchInfo);
                rig.Farm.WaitForWorkerThreads();
                rig.CaseWriter.ArtifactWriter.Flush();
                output.WriteLine($"paths queued: {entries.Count}");
                output.WriteLine($"sources created: {rig.CountRows("source") - sourcesBefore}");
                output.WriteLine($"hits written: {rig.CountRows("hit")}");
            }
            return 0;
        }

        /// <summary>Builds the search information of a memory definition and runs its hunters.</summary>
        private int Hunters(string[] args, TextWriter output)
        {
            string image = Path.GetFullPath(args[0]);
            // Checked before the case is opened.
            if (!File.Exists(image))
            {
                output.WriteLine($"error: no file {image}");
                return 1;
            }
            using (var rig = _rigs.Open(Path.GetFullPath(args[1]), 2))
            {
                // The file system is rooted at the image's folder, not at the image itself.
                var fileSystem = new NativeFileSystem(Path.GetDirectoryName(image));
                var location = MemoryImageLocation(image, fileSystem);
                var definition = new SearchDefinition(location, new[] { SearchType.Memory }, SearchDefType.Memory);
                rig.Status.Initialize(new[] { definition });
                rig.StartFarm(new[] { definition });
                rig.CaseWriter.StartScan(DateTime.Now);
                rig.Status.StartSearchDefinition(definition);
                int published = 0;
                // Subscribed before SetupSearchInfo, so hits published during setup are counted.
                // The second printed count includes the first.
                rig.Engine.PublishHit += (sender, e) => Interlocked.Increment(ref published);
                var hunters = _hunterSearchManagerFactory.Create(new[] { rig.Artifact }, definition.Platform, rig.PlatformTranslator);
                var searchInfo = _searchInfoInitializer.SetupSearchInfo(definition, new ScanInformation<ISource>(s => s.SourceId), location,
                    new IFileSystem[] { fileSystem }, hunters, rig.CaseWriter, null, null, null, rig.Farm.NumberOfWorkers,
                    (ICaseRootSourceWriter)rig.CaseWriter.SourceWriter, null, (d, fs) => { });
                output.WriteLine($"registration type: {HunterSearchManager.GetRegistrationType(definition)}");
                output.WriteLine($"root source: {searchInfo.OriginalSource?.FriendlyValue}");
                output.WriteLine($"sector size: {searchInfo.SectorSize}");
                output.WriteLine($"hits found by the search of the definition: {published}");
                // The definition's hunters run again over the image itself, as the memory search does.
                hunters.AsyncSearch(definition, new SearchableSource(image, SearchType.MemoryArtifacts, Platforms.Computer), CancellationToken.None).Wait();
                rig.CaseWriter.ArtifactWriter.Flush();
                output.WriteLine($"hits found by the memory search: {published}");
                output.WriteLine($"hits written: {rig.CountRows("hit")}");
                foreach (var address in rig.Query("SELECT value FROM hit_fragment WHERE name = 'E-mail Address' ORDER BY value"))
                {
                    output.WriteLine($"hit: {address}");
                }
            }
            return 0;
        }

        /// <summary>Searches cluster runs of the first volume of a raw image as one unallocated-clusters source.</summary>
        private int BlockRuns(string[] args, TextWriter output)
        {
            string image = Path.GetFullPath(args[0]);
            // The engine's definition of the first volume with a file system, searching its unallocated clusters; the
            // volume itself is the disk model's volume of the definition's location.
            var definition = ImageDefinitions(image, null, SearchType.Unallocated, TextWriter.Null)?.FirstOrDefault();
            // Null both when the factory makes no definitions and when no volume has a file
            // system.
            if (definition == null)
            {
                output.WriteLine($"error: no volume with a file system in {image}");
                return 1;
            }
            var location = definition.LocationInfo;
            var fileSystem = location.FileSystem;
            // The volume comes from a separate disk model of the image, matched by the volume id
            // of the definition's location.
            var volume = _diskModelFactory.Create(image).GetVolumeInfo(location.VolumeId);
            long clusterSize = fileSystem.ClusterSize;
            // "all" is one run from cluster 0 over volume.Length / clusterSize clusters, dropping
            // a partial last cluster: a 1,050,000-byte volume with 4096-byte clusters gives 0:256.
            // Otherwise the text is "first:count", so "100:8" covers clusters 100 to 107. Parts
            // after a second colon are ignored, and a run without a colon throws. All runs are
            // parsed before the case is opened.
            var runs = args.Skip(2).Select(r => r == "all"
                ? new Range<long, long>(0, volume.Length / clusterSize)
                : new Range<long, long>(long.Parse(r.Split(':')[0]), long.Parse(r.Split(':')[1]))).ToList();
            using (var rig = _rigs.Open(Path.GetFullPath(args[1]), 2))
            {
                rig.Status.Initialize(new[] { definition });
                rig.StartFarm(new[] { definition });
                rig.CaseWriter.StartScan(DateTime.Now);
                rig.Status.StartSearchDefinition(definition);
                var hunters = _hunterSearchManagerFactory.Create(new[] { rig.Artifact }, definition.Platform, rig.PlatformTranslator);
                var scanInfo = new ScanInformation<ISource>(s => s.SourceId);
                var searchInfo = _searchInfoInitializer.SetupSearchInfo(definition, scanInfo, location, new[] { fileSystem }, hunters, rig.CaseWriter,
                    null, volume.Disk, volume, rig.Farm.NumberOfWorkers, (ICaseRootSourceWriter)rig.CaseWriter.SourceWriter, null, (d, fs) => { });
                // The same prefix fallback as Prepare: the path of the root source, else empty.
                searchInfo.FileFolderSourcePrefix = searchInfo.FileFolderSourcePrefix ?? scanInfo.ExploredSources.GetPathBySource(searchInfo.OriginalSource) ?? string.Empty;
                searchInfo.Type = SearchType.Unallocated;
                searchInfo.CurrentSource = searchInfo.OriginalSource;
                // Unallocated progress is counted in bytes, whereas the folder searches count
                // files.
                rig.Status.StartSearchTypeByteCount(SearchType.Unallocated, rig.Farm.NumberOfWorkers);
                var streamSearcher = new StreamSearcher(rig.Logger, rig.Status, rig.Farm, rig.StopwatchFactory, null);
                new BlockRunSearcher(rig.CaseWriter, rig.Status, streamSearcher)
                    .SearchBlockRuns(fileSystem, searchInfo, definition, volume, () => runs, SearchType.Unallocated, SourceType.UnallocatedClusters);
                rig.Farm.WaitForWorkerThreads();
                rig.CaseWriter.ArtifactWriter.Flush();
                output.WriteLine($"cluster size: {clusterSize}");
                output.WriteLine($"runs: {string.Join(" ", runs.Select(r => r.Offset + ":" + r.Count))}");
                // The newest LogicalFileSize row by rowid is taken as the size of the block-run
                // source.
                output.WriteLine($"block run source: {searchInfo.CurrentSource?.FriendlyValue}, size {rig.Query("SELECT value FROM source_attribute WHERE name = 'LogicalFileSize' ORDER BY rowid DESC LIMIT 1").FirstOrDefault()}");
                output.WriteLine($"hits written: {rig.CountRows("hit")}");
                foreach (var address in rig.Query("SELECT value FROM hit_fragment WHERE name = 'E-mail Address' ORDER BY value"))
                {
                    output.WriteLine($"hit: {address}");
                }
                PrintCounts(rig, location.EvidenceNumber, output);
            }
            return 0;
        }

        /// <summary>
        /// Searches a memory image through MemorySearcherFactory and MemorySearcher (carving, then the memory hunters).
        /// </summary>
        private int Memory(string[] args, TextWriter output)
        {
            string image = Path.GetFullPath(args[0]);
            if (!File.Exists(image))
            {
                output.WriteLine($"error: no file {image}");
                return 1;
            }
            using (var rig = _rigs.Open(Path.GetFullPath(args[1]), 2))
            {
                var fileSystem = new NativeFileSystem(Path.GetDirectoryName(image));
                var location = MemoryImageLocation(image, fileSystem);
                var definition = new SearchDefinition(location, new[] { SearchType.Memory, SearchType.CarvingMemory, SearchType.MemoryRulesSearching, SearchType.MemoryArtifacts }, SearchDefType.Memory)
                {
                    SelectedMemoryProfile = new Zaldaro.Volatility.Models.MemoryProfile("Win10x64", "0x0"),
                    Artifacts = new List<Zaldaro.Artifacts.Api.IArtifact> { rig.Artifact },
                };
                rig.Status.Initialize(new[] { definition });
                var farm = rig.StartFarm(new[] { definition });
                rig.CaseWriter.StartScan(DateTime.Now);
                var fileSearcher = new FileSearcher(farm, 100, rig.CaseWriter, new StreamSearcher(rig.Logger, rig.Status, farm, rig.StopwatchFactory, null),
                    rig.StopwatchFactory, new DatabaseSchemaLogger(), new MimeTypeRetriever(), rig.Status,
                    new Zaldaro.Application.Search.SearchDefinitions.MapDriveSettings(), null, Zaldaro.Model.Case.SearchingMode.CarveOnly, rig.Logger);
                ISourceReloader sourceReloader = new SourceReloader(rig.CaseWriter);
                var fileSystemSearcher = new FileSystemSearcher(fileSystem, fileSearcher, _fileEnumeratorFactory, _searchInfoInitializer, rig.CaseWriter,
                    (ICaseRootSourceWriter)rig.CaseWriter.SourceWriter, sourceReloader, farm, rig.Status, null, rig.Logger);
                ISearcher searcher;
                try
                {
                    // An ArgumentException from the factory is reported as exit code 1; other
                    // exceptions propagate.
                    searcher = new MemorySearcherFactory(rig.Logger, new Zaldaro.Engine.Features.Volatility.VolatilityFeatureFactory(), rig.Telemetry)
                        .Create(farm, fileSystemSearcher, rig.CaseWriter, sourceReloader);
                }
                catch (ArgumentException e)
                {
                    output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                    return 1;
                }
                Exception failure = null;
                searcher.SearchFailed += (sender, e) => failure = e.Exception;
                // Features are registered before Search, with no pre-processing results.
                searcher.RegisterFeatures(definition, rig.Gatherer, new Zaldaro.Model.Case.Jobs.IPreProcessingResult[0]);
                var hunters = _hunterSearchManagerFactory.Create(new[] { rig.Artifact }, definition.Platform, rig.PlatformTranslator);
                searcher.Search(new ScanInformation<ISource>(s => s.SourceId), definition, new IFileSystem[] { fileSystem }, hunters).Wait();
                if (failure != null)
                {
                    output.WriteLine($"error: {failure.GetType().Name}: {failure.Message}");
                    return 1;
                }
                output.WriteLine($"hits written: {rig.CountRows("hit")}");
                foreach (var address in rig.Query("SELECT value FROM hit_fragment WHERE name = 'E-mail Address' ORDER BY value"))
                {
                    output.WriteLine($"hit: {address}");
                }
                PrintCounts(rig, location.EvidenceNumber, output);
            }
            return 0;
        }

        private static CarvedWorkItem CarveItem(SearchRig rig, IFile file, SearchInformation info, BufferPool pool, IReadOnlyCollection<HuntStatusId> huntStatuses)
        {
            var stream = file.Content.GetStream();
            var carveInfo = new SearchInformation(info, false) { Stream = stream, BufferOffset = 0, Path = file.Path };
            // The carve item covers the whole stream, from offset 0 to its length.
            return new CarvedWorkItem(stream, null, 0, file, carveInfo, pool, 0, stream.Length, rig.StopwatchFactory, null, huntStatuses);
        }

        /// <summary>
        /// The engine's part before the file work: a folder definition, the work farm, the scan started, the search
        /// information set up with its root source, and a case source for every folder and file.
        /// </summary>
        private PreparedFolder Prepare(SearchRig rig, string evidenceFolder, TextWriter output, bool createSources = true)
        {
            string evidence = Path.GetFullPath(evidenceFolder);
            if (!Directory.Exists(evidence))
            {
                output.WriteLine($"error: no folder {evidence}");
                return null;
            }
            var fileSystem = new NativeFileSystem(evidence);
            var definition = FolderDefinition(_folderDefinitionFactory, evidence, fileSystem, null);
            // The same order as RunScan: status, farm, scan start, definition start.
            // SetupSearchInfo below reads the farm's worker count.
            rig.Status.Initialize(new[] { definition });
            rig.StartFarm(new[] { definition });
            rig.CaseWriter.StartScan(DateTime.Now);
            rig.Status.StartSearchDefinition(definition);
            var hunters = _hunterSearchManagerFactory.Create(new[] { rig.Artifact }, definition.Platform, rig.PlatformTranslator);
            var scanInfo = new ScanInformation<ISource>(s => s.SourceId);
            var searchInfo = _searchInfoInitializer.SetupSearchInfo(definition, scanInfo, definition.LocationInfo, new IFileSystem[] { fileSystem }, hunters,
                rig.CaseWriter, null, null, null, rig.Farm.NumberOfWorkers, (ICaseRootSourceWriter)rig.CaseWriter.SourceWriter, null, (d, fs) => { });
            searchInfo.Type = SearchType.AllFilesAndFolders;
            searchInfo.FileFolderSourcePrefix = searchInfo.FileFolderSourcePrefix ?? scanInfo.ExploredSources.GetPathBySource(searchInfo.OriginalSource) ?? string.Empty;
            var (directories, files) = _fileEnumeratorFactory.Create(fileSystem, null, rig.Logger).EnumerateFiles(fileSystem.Root.Path, true, int.MaxValue);
            // The enumeration's root is dropped, because the folder itself is the root source of
            // the search information.
            directories = directories.Where(d => d != fileSystem.Root.Path).ToList();
            var prepared = new PreparedFolder(fileSystem, definition, searchInfo, directories, files);
            if (createSources)
            {
                foreach (var directory in directories)
                {
                    // Directory sources are created before file sources.
                    rig.CaseWriter.SourceWriter.CreateSourceForDirectory(new SearchInformation(searchInfo, false) { Path = directory }, directory);
                }
                foreach (var path in files)
                {
                    var info = new SearchInformation(searchInfo, false) { Path = path };
                    info.CurrentSource = rig.CaseWriter.SourceWriter.CreateSourceForFile(info, path);
                    // Files is filled only here, so it stays empty when createSources is false.
                    prepared.Files.Add((fileSystem.GetFile(path), info));
                }
            }
            return prepared;
        }

        private sealed class PreparedFolder
        {
            public PreparedFolder(IFileSystem fileSystem, SearchDefinition definition, SearchInformation searchInfo, List<string> directories, List<string> files)
            {
                FileSystem = fileSystem;
                Definition = definition;
                SearchInfo = searchInfo;
                Directories = directories;
                FilePaths = files;
            }

            public IFileSystem FileSystem { get; }
            public SearchDefinition Definition { get; }
            public SearchInformation SearchInfo { get; }
            public string EvidenceNumber => Definition.LocationInfo.EvidenceNumber;
            public List<string> Directories { get; }
            public List<string> FilePaths { get; }
            /// <summary>
            /// Empty unless Prepare created the file sources.
            /// </summary>
            public List<(IFile File, SearchInformation Info)> Files { get; } = new List<(IFile, SearchInformation)>();
        }

        /// <summary>Counts the streams the file searcher hands on to the stream searcher.</summary>
        private sealed class CountingStreamSearcher : IStreamSearcher
        {
            private readonly IStreamSearcher _inner;
            private int _streams;

            public CountingStreamSearcher(IStreamSearcher inner)
            {
                _inner = inner;
            }

            public int Streams => _streams;

            public void SearchStream(Stream stream, IFile file, ISearchInformation searchInfo, IReadOnlyCollection<HuntStatusId> huntStatuses, Ownership ownership = Ownership.Dispose)
            {
                // Both overloads count each call, so a stream searched over several ranges counts
                // once per range.
                Interlocked.Increment(ref _streams);
                _inner.SearchStream(stream, file, searchInfo, huntStatuses, ownership);
            }

            public void SearchStream(Stream stream, IFile file, ISearchInformation searchInfo, long startOffset, long length, IReadOnlyCollection<HuntStatusId> huntStatuses, Ownership ownership)
            {
                Interlocked.Increment(ref _streams);
                _inner.SearchStream(stream, file, searchInfo, startOffset, length, huntStatuses, ownership);
            }
        }

        /// <summary>The location of a memory image file, in a file system over its folder.</summary>
        private static Zaldaro.Application.Search.Locations.LocationInfo MemoryImageLocation(string image, IFileSystem fileSystem)
        {
            // The evidence number gets a new GUID part on every call, so each run is new evidence.
            // Path holds the image as its only entry.
            return new Zaldaro.Application.Search.Locations.LocationInfo
            {
                Path = new List<string> { image },
                ImagePath = image,
                FileSystem = fileSystem,
                FriendlyName = Path.GetFileName(image),
                Platform = Zaldaro.Axiom.Platform.Api.Platform.Windows,
                Type = Zaldaro.Application.Search.Locations.LocationSelectItemType.ImageFile,
                EvidenceNumber = Path.GetFileName(image) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8),
            };
        }
    }
}
