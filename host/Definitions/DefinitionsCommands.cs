using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DiscUtils;
using Newtonsoft.Json;
using Zaldaro.Application.Ief.Case;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.PostProcessing;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.Engine.Common.SearchDefinitions.JsonConverters;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Engine.Host.CaseStore;
using Zaldaro.Imager.Devices;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Engine.Host.Definitions
{
    /// <summary>
    /// Commands of the search and scan definition jobs.
    /// </summary>
    public sealed class DefinitionsCommands : ICommandGroup
    {
        /// <summary>
        /// This is called once per command with an error callback and a sector-fallback callback,
        /// so that factory reports into that command's output.
        /// </summary>
        private readonly Func<Action<string, Exception>, Action<ILocationInfo, string>, ImageSearchDefinitionFactory> _imageFactory;
        private readonly IMobileSearchDefinitionFactory _mobileFactory;
        private readonly IFileFolderSearchDefinitionFactory _fileFolderFactory;
        private readonly Func<IQueryDevices, IFileFolderSearchDefinitionFactoryHelper> _fileFolderHelper;
        private readonly Func<IFileFolderSearchDefinitionFactoryHelper, IFileFolderSearchDefinitionFactory> _fileFolderFactoryWithHelper;
        private readonly ISearchDefinitionHelper _searchDefinitionHelper;
        private readonly IScanDefinitionJsonSerializerSettingsFactory _settingsFactory;
        private readonly IDiskModelFactory _diskModelFactory;
        private readonly IImageUtilities _imageUtilities;
        private readonly ILogicalImageFileSystemFactory _logicalImageFileSystemFactory;
        private readonly ICaseQuerierFactory _caseQuerierFactory;
        private readonly Func<ISearchDefinitionStatusUpdater> _statusUpdater;
        private readonly INestedContainerManager _nestedContainerManager;
        private readonly Func<CaseSession> _sessions;

        public DefinitionsCommands(
            Func<Action<string, Exception>, Action<ILocationInfo, string>, ImageSearchDefinitionFactory> imageFactory,
            IMobileSearchDefinitionFactory mobileFactory,
            IFileFolderSearchDefinitionFactory fileFolderFactory,
            Func<IQueryDevices, IFileFolderSearchDefinitionFactoryHelper> fileFolderHelper,
            Func<IFileFolderSearchDefinitionFactoryHelper, IFileFolderSearchDefinitionFactory> fileFolderFactoryWithHelper,
            ISearchDefinitionHelper searchDefinitionHelper,
            IScanDefinitionJsonSerializerSettingsFactory settingsFactory,
            IDiskModelFactory diskModelFactory,
            IImageUtilities imageUtilities,
            ILogicalImageFileSystemFactory logicalImageFileSystemFactory,
            ICaseQuerierFactory caseQuerierFactory,
            Func<ISearchDefinitionStatusUpdater> statusUpdater,
            INestedContainerManager nestedContainerManager,
            Func<CaseSession> sessions)
        {
            _sessions = sessions;
            _imageFactory = imageFactory;
            _mobileFactory = mobileFactory;
            _fileFolderFactory = fileFolderFactory;
            _fileFolderHelper = fileFolderHelper;
            _fileFolderFactoryWithHelper = fileFolderFactoryWithHelper;
            _searchDefinitionHelper = searchDefinitionHelper;
            _settingsFactory = settingsFactory;
            _diskModelFactory = diskModelFactory;
            _imageUtilities = imageUtilities;
            _logicalImageFileSystemFactory = logicalImageFileSystemFactory;
            _caseQuerierFactory = caseQuerierFactory;
            _statusUpdater = statusUpdater;
            _nestedContainerManager = nestedContainerManager;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["image-definitions"] = new Command("<image> <platform: Windows, Android, ...> <level: Full, Quick, Sector, Triage, ...> [temp folder]", 3, ImageDefinitions);
            table["mobile-definition"] = new Command("<ios|android> <backup folder or archive> <level> [temp folder]", 3, MobileDefinition);
            table["folder-definition"] = new Command("<acquire image folder> <path>...", 2, FolderDefinition);
            table["reopen-definition"] = new Command("<image> <platform> <level> [temp folder]", 3, ReopenDefinition);
            table["reopen-backups"] = new Command("<iOS backup holding the keychain> <iOS backup that uses it> [temp folder]", 2, ReopenBackups);
            table["scan-json"] = new Command("<image or folder> <output json> [search alerts .txt]", 2, ScanJson);
            table["case-definitions"] = new Command("<case folder> <image or folder>", 2, CaseDefinitions);
            table["definition-status"] = new Command("<image or folder>...", 1, DefinitionStatus);
        }

        /// <summary>The definitions of a disk image, expanded per volume, grouped by source.</summary>
        private int ImageDefinitions(string[] args, TextWriter output)
        {
            // TryCreateImageDefinitions prints its own error, so this only sets the exit code.
            if (!TryCreateImageDefinitions(args, output, out var definitions))
            {
                return 1;
            }

            // This parse is case-sensitive, unlike ParseLevel. Comma-separated names combine by
            // OR. An unknown name has already thrown in TryCreateImageDefinitions.
            var platform = (Platform)Enum.Parse(typeof(Platform), args[1]);
            // Any mobile bit in the parsed value adds the whole-image definition.
            if ((platform & Platform.AllMobile) != 0)
            {
                // The whole mobile image as the engine's location picker hands it on: an image location and a preset.
                definitions.Add(new SearchDefinition(SearchDefType.Image)
                {
                    LocationInfo = new LocationInfo { Type = LocationSelectItemType.Image, ImagePath = Path.GetFullPath(args[0]), Platform = platform, FriendlyName = Path.GetFileName(args[0]), Path = new List<string> { @"\" } },
                    Preset = args[2].ToLowerInvariant(),
                    SearchLevel = ParseLevel(args[2]),
                });
            }

            // The handlers are attached before preprocessing, so replacements and children made by
            // the next two calls are printed.
            foreach (var definition in definitions)
            {
                definition.SearchDefinitionReplaced += (s, e) => output.WriteLine($"replaced: {((ISearchDefinition)s).LocationInfo.FriendlyName}");
                definition.ChildSearchDefinitionAdded += (s, e) => output.WriteLine($"child of {((ISearchDefinition)s).LocationInfo.FriendlyName}: {e.SearchDefinition.LocationInfo.FriendlyName}");
            }

            // Per-volume expansion runs first, and the file-system-writing tasks are added to its
            // result. The count printed covers both steps.
            var processed = SearchDefinition.PreprocessMobileSearchDefinitions(definitions, _diskModelFactory, _imageUtilities);
            SearchDefinition.AddWriteFileSystemSourcesTasks(processed);
            output.WriteLine($"after per-volume expansion and the file-system-writing step: {processed.Count}");
            PrintDefinitions(processed, output);
            var mapping = new Dictionary<string, IList<ISearchDefinition>>();
            var defaultEvidence = new Dictionary<string, string>();
            // The call fills both dictionaries, keyed by source.
            SearchDefinition.PopulateSourceDefinitionMapping(processed, mapping, defaultEvidence);
            foreach (var source in mapping)
            {
                // A source with no default evidence prints as empty quotes, because evidence stays
                // null.
                defaultEvidence.TryGetValue(source.Key, out var evidence);
                output.WriteLine($"source '{source.Key}' evidence '{evidence}': {source.Value.Count} definition(s)");
            }

            // Nested containers: the files at the root of each file system that the engine's nested container manager
            // detects as containers the definition searches (the platform's backlog items) become backlog children.
            var backlogItems = BacklogItemHelper.GetPlatformMapping(true, true);
            // Only definitions with an open file system can be searched for nested containers.
            foreach (var parent in processed.Where(d => d.LocationInfo?.FileSystem != null))
            {
                // A platform absent from the mapping sets BacklogItems to null.
                backlogItems.TryGetValue(parent.Platform, out var items);
                parent.BacklogItems = items;
                var fileSystem = parent.LocationInfo.FileSystem;
                // Only files directly at the root are examined, not subfolders.
                foreach (var path in fileSystem.GetFiles(fileSystem.FilePathSeparator.ToString(), "*"))
                {
                    var kind = _nestedContainerManager.Detect(fileSystem.GetFile(path), parent, null, TempFolder(args, 3));
                    if (kind == BacklogItem.None)
                    {
                        continue;
                    }
                    var location = new LocationInfo { Type = LocationSelectItemType.ImageFile, Platform = parent.Platform, FriendlyName = path, Path = new List<string> { @"\" } };
                    // The child's source name is the parent's friendly name followed by the file's
                    // path.
                    var child = SearchDefinition.ForRootBacklogItem(location, new[] { SearchType.AllFilesAndFolders }, SearchDefType.FilesAndFolders,
                        parent.LocationInfo.FriendlyName + path, parent, kind, null);
                    parent.RegisterChildSearchDefinition(child);
                    output.WriteLine($"  backlog depth {child.BacklogDepth} {child.BacklogItem} from {child.ParentPlatform}: types [{string.Join(", ", child.SearchTypes)}]");
                }
            }
            return 0;
        }

        /// <summary>The definition of an iOS or Android backup.</summary>
        private int MobileDefinition(string[] args, TextWriter output)
        {
            var level = ParseLevel(args[2]);
            var temp = TempFolder(args, 3);
            var paths = new[] { @"\" };
            // Any first argument other than "ios", in any case, is treated as Android.
            ISearchDefinition definition = args[0].Equals("ios", StringComparison.OrdinalIgnoreCase)
                ? _mobileFactory.CreateForIosImage(args[1], temp, paths, level, null, null)
                : _mobileFactory.CreateForAndroidImage(args[1], temp, paths, level, null, null);
            // The factory returns null for a backup it cannot open, and that gives exit code 1.
            if (definition == null)
            {
                output.WriteLine("no definition: the backup cannot be opened");
                return 1;
            }
            PrintDefinitions(new[] { definition }, output);
            output.WriteLine($"location: {definition.LocationInfo.GetType().Name}, platform {definition.LocationInfo.Platform}, source type {definition.LocationInfo.SourceType}");
            output.WriteLine($"root entries: {RootEntries(definition.LocationInfo.FileSystem).Count()}");
            return 0;
        }

        /// <summary>A files-and-folders selection as a search definition and as an acquisition definition.</summary>
        private int FolderDefinition(string[] args, TextWriter output)
        {
            // Every selected path is made relative to the root of the first one. For
            // "/home/u/docs", the root is "/" and the path is "home/u/docs".
            var selected = args.Skip(1).Select(Path.GetFullPath).ToList();
            var root = Path.GetPathRoot(selected[0]);
            var location = new LocationInfo
            {
                Platform = Platform.Windows,
                Type = LocationSelectItemType.Directory,
                Path = selected.Select(p => p.Substring(root.Length)).ToList(),
                DriveLabel = root.TrimEnd('/', '\\').Length > 1 ? root : "root",
                CaseSourcePath = root,
                FriendlyName = string.Join(", ", selected),
                FileSystem = _logicalImageFileSystemFactory.Create(root, Path.GetTempPath()),
                EvidenceNumber = "EV-1",
            };
            var definition = _fileFolderFactory.Create(location, Guid.NewGuid());
            PrintDefinitions(new[] { definition }, output);

            // The devices of this machine, as the imager would list them: the top folder of the first selected path.
            var top = root + selected[0].Substring(root.Length).Split('/', '\\')[0];
            // The querier lists only that one folder as a device.
            var factory = _fileFolderFactoryWithHelper(_fileFolderHelper(new LocalDeviceQuerier(new[] { top })));

            var caseInfo = new CaseInfo { AcquireImagePath = args[0], AcquireImageFolder = "Acquired", Notes = "folder selection", ExaminerName = "host" };
            IAcquireImagingSearchDefinition acquire;
            // The search definition has already been printed when acquisition fails, so the output
            // holds both.
            try
            {
                acquire = factory.GetAcquireSearchDefinition(location, caseInfo);
            }
            catch (Exception e)
            {
                output.WriteLine($"acquisition: error {e.GetType().Name}: {e.Message}");
                return 1;
            }
            var context = acquire.Context;
            output.WriteLine($"acquisition: device {context.Device?.Name}, option {context.ImagingOption?.DeviceImagerInfo.ShortName}, output {context.OutputFolderPath}, image {context.ImageName}, level {acquire.SearchLevel}");
            return 0;
        }

        /// <summary>Stores the definitions of an image as JSON, reads them back and re-opens their file systems.</summary>
        private int ReopenDefinition(string[] args, TextWriter output)
        {
            if (!TryCreateImageDefinitions(args, output, out var definitions))
            {
                return 1;
            }

            // The settings take a hash-list database path inside the temp folder.
            var settings = _settingsFactory.Create(Path.Combine(TempFolder(args, 3), "hashlist.db"));
            var stored = JsonConvert.SerializeObject(definitions, settings);
            var reloaded = JsonConvert.DeserializeObject<List<SearchDefinition>>(stored, settings);
            var temp = TempFolder(args, 3);
            foreach (var definition in reloaded)
            {
                // This line is finished by one of the two WriteLine calls below. Keep them paired
                // when adding branches.
                output.Write($"stored {definition.LocationInfo.FriendlyName}: file system {(definition.LocationInfo.FileSystem == null ? "not stored" : "stored")}");
                _searchDefinitionHelper.LoadFileSystem(definition, temp, temp);
                var fileSystem = definition.LocationInfo.FileSystem;
                if (fileSystem == null)
                {
                    output.WriteLine(", re-opened: none");
                    continue;
                }
                var entries = RootEntries(fileSystem);
                output.WriteLine($", re-opened: {fileSystem.GetType().Name}, root: {string.Join(" ", entries)}");
            }
            // This runs after every definition is loaded, so keychain proxies can take the file
            // systems that were just re-opened.
            _searchDefinitionHelper.UpdateFileSystemForKeychainProxyLocations(reloaded.Cast<ISearchDefinition>().ToList());
            return 0;
        }

        /// <summary>Stores two iOS backup definitions, the second using the first's keychain, and re-opens them and the proxy.</summary>
        private int ReopenBackups(string[] args, TextWriter output)
        {
            var temp = TempFolder(args, 2);
            var paths = new[] { @"\" };
            var keychain = _mobileFactory.CreateForIosImage(args[0], temp, paths, SearchLevel.Full, null, null);
            // The second backup takes the first backup's location as its keychain source. The cast
            // throws if that location is not an iOS backup location.
            var user = _mobileFactory.CreateForIosImage(args[1], temp, paths, SearchLevel.Full, null, (IIosBackupLocationInfo)keychain.LocationInfo);
            var settings = _settingsFactory.Create(Path.Combine(temp, "hashlist.db"));
            var reloaded = JsonConvert.DeserializeObject<List<SearchDefinition>>(JsonConvert.SerializeObject(new[] { keychain, user }, settings), settings)
                .Cast<ISearchDefinition>().ToList();
            foreach (var definition in reloaded)
            {
                _searchDefinitionHelper.LoadFileSystem(definition, temp, temp);
                output.WriteLine($"re-opened {definition.LocationInfo.FriendlyName}: {definition.LocationInfo.FileSystem?.GetType().Name ?? "none"}");
            }
            // The JSON list keeps the array order, so index 1 is the backup using the keychain.
            // The proxy object is read here and inspected again after the update.
            var proxy = ((IIosBackupLocationInfo)reloaded[1].LocationInfo).KeychainLocationInfoProxy;
            output.WriteLine($"keychain proxy {proxy?.ImagePath}: file system {(proxy?.FileSystem == null ? "none" : "set")}");
            _searchDefinitionHelper.UpdateFileSystemForKeychainProxyLocations(reloaded);
            // First needs some reloaded definition whose file system is the proxy's, by reference,
            // or it throws.
            output.WriteLine($"keychain proxy after following: file system {(proxy?.FileSystem == null ? "none" : "of " + reloaded.First(d => d.LocationInfo.FileSystem == proxy.FileSystem).LocationInfo.FriendlyName)}");
            return 0;
        }

        /// <summary>Writes a scan definition as JSON and reads it back.</summary>
        private int ScanJson(string[] args, TextWriter output)
        {
            var scanDefinition = BuildScanDefinition(args[0], args.Length > 2 ? args[2] : null);
            var serializer = new ScanDefinitionSerializer(_settingsFactory.Create(Path.Combine(Path.GetTempPath(), "hashlist.db")));
            var json = serializer.Serialize(scanDefinition);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[1])));
            File.WriteAllText(args[1], json);
            output.WriteLine($"written {args[1]} ({json.Length} characters)");
            // Deserialize yields null for a scan definition it cannot read, which gives exit code
            // 1.
            var back = (ScanDefinition)serializer.Deserialize(File.ReadAllText(args[1]));
            if (back == null)
            {
                output.WriteLine("read back: the scan definition cannot be read");
                return 1;
            }
            // Keywords may be absent from the stored JSON, so a null count prints 0.
            output.WriteLine($"read back: {back.SearchDefinitions.Count()} search definition(s), {back.SearchAlerts.Count()} search alert(s), {back.Keywords?.Count() ?? 0} keyword(s), max nested depth {back.MaxNestedContainerDepth}");
            PrintDefinitions(back.SearchDefinitions, output);
            return 0;
        }

        /// <summary>Writes a scan of a definition into a case, then reads the earlier definitions and settings back.</summary>
        private int CaseDefinitions(string[] args, TextWriter output)
        {
            Directory.CreateDirectory(args[0]);
            var scanDefinition = BuildScanDefinition(args[1], null);
            scanDefinition.Keywords = new[] { new Keyword("alice@example.com", false), new Keyword("secre[t]", true) };
            scanDefinition.KeywordSearchType = KeywordSearchType.Search;
            scanDefinition.ArtifactTagsByPlatform = new Dictionary<Platform, IEnumerable<string>> { [Platform.Windows] = new[] { "chrome", "outlook" } };
            var definition = scanDefinition.SearchDefinitions.First();
            var settings = _settingsFactory.Create(Path.Combine(args[0], "hashlist.db"));
            var job = new FullTextSearchJobKey();
            // The job type is the full-text search job's id, and its parameters are the keywords
            // as JSON. GetClassifiersByJobType below looks them up with the same id.
            WriteCase(args[0], new ScanDefinitionSerializer(settings).Serialize(scanDefinition), job.Id, JsonConvert.SerializeObject(scanDefinition.Keywords));
            output.WriteLine($"case written: {Path.Combine(args[0], CaseQuerierFactory.CaseDatabaseName)}, scan of evidence {definition.SourceEvidenceId}");

            var helper = new PostProcessingHelper(_caseQuerierFactory, _searchDefinitionHelper, args[0], Path.GetTempPath(), settings, CliLogger.Instance);
            // Earlier definitions are found by the evidence id of the scan just written.
            if (!helper.TryGetPreviousSearchDefinitionsForEvidence(definition.SourceEvidenceId, out var previous))
            {
                output.WriteLine("no earlier definitions");
                return 1;
            }
            output.WriteLine($"earlier definitions: {previous.Count}");
            PrintDefinitions(previous, output);

            var again = new ScanDefinition();
            // GetAwaiter().GetResult() rethrows the task's own exception rather than an
            // AggregateException.
            helper.ImbueScanDefWithPreviousSettings(again, definition.SourceEvidenceId, new OptionsManager()).GetAwaiter().GetResult();
            output.WriteLine($"earlier settings: keywords [{string.Join(", ", again.Keywords ?? new Keyword[0])}] ({again.KeywordSearchType}), max nested depth {again.MaxNestedContainerDepth}");
            var jobArgs = helper.GetClassifiersByJobType(job.Id, definition.Guid).GetAwaiter().GetResult().ToList();
            output.WriteLine($"earlier job parameters ({job.Name}): {jobArgs.Count}");
            jobArgs.ForEach(a => output.WriteLine($"  version {a.JobVersion}: {a.SerializedArgs}"));
            var artifacts = helper.TryGetArtifactsForSearchDefinition(definition.Guid, definition.Platform, new string[0]).GetAwaiter().GetResult();
            output.WriteLine($"earlier artifacts ({definition.Platform}): [{string.Join(", ", artifacts)}]");
            return 0;
        }

        /// <summary>Status events while the definitions of the given locations start, progress and finish.</summary>
        private int DefinitionStatus(string[] args, TextWriter output)
        {
            var updater = _statusUpdater();
            updater.Started += (s, e) => output.WriteLine($"started {e.SearchDefinition.LocationInfo.FriendlyName}");
            updater.Updated += (s, e) => output.WriteLine($"update {e.SearchDefinition.LocationInfo.FriendlyName}: {e.Status}");
            updater.Done += (s, e) => output.WriteLine($"done {e.SearchDefinition.LocationInfo.FriendlyName}");
            // Each path gets its own scan definition, and its events are raised in started,
            // update, done order.
            foreach (var path in args)
            {
                var definition = BuildScanDefinition(path, null).SearchDefinitions.First();
                updater.RaiseStarted(definition);
                var fileSystem = definition.LocationInfo.FileSystem;
                updater.RaiseUpdate(definition, $"{RootEntries(fileSystem).Count()} root entries");
                updater.RaiseDone(definition);
            }
            return 0;
        }

        private bool TryCreateImageDefinitions(string[] args, TextWriter output, out IList<ISearchDefinition> definitions)
        {
            // The platform and level are parsed outside the try, so an unknown name throws to the
            // caller instead of being printed.
            var platform = (Platform)Enum.Parse(typeof(Platform), args[1]);
            var level = ParseLevel(args[2]);
            var factory = _imageFactory(
                (message, error) => output.WriteLine($"error: {message}{(error == null ? string.Empty : ": " + error.Message)}"),
                (location, requested) => output.WriteLine($"warning: {location.FriendlyName} falls back to sector level instead of {requested}"));
            bool ok;
            try
            {
                ok = factory.TryCreateSearchDefinitions(args[0], TempFolder(args, 3), platform, level, new SearchType[0], new[] { @"\" },
                    Guid.NewGuid(), out definitions);
            }
            catch (Exception e)
            {
                output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                // On an exception the out value is null. Callers use definitions only when this
                // method returns true.
                definitions = null;
                return false;
            }
            output.WriteLine($"definitions: {(ok ? definitions.Count.ToString() : "failed")}");
            if (ok)
            {
                PrintDefinitions(definitions, output);
            }
            return ok;
        }

        /// <summary>A scan definition over one files-and-folders location (a folder, or a logical image).</summary>
        private ScanDefinition BuildScanDefinition(string path, string alertsFile)
        {
            var location = new LocationInfo
            {
                Platform = Platform.Windows,
                Type = LocationSelectItemType.Directory,
                Path = new List<string> { @"\" },
                FriendlyName = Path.GetFileName(Path.GetFullPath(path).TrimEnd('/')),
                ImagePath = Path.GetFullPath(path),
                FileSystem = _logicalImageFileSystemFactory.Create(Path.GetFullPath(path), Path.GetTempPath()),
            };
            var definition = _fileFolderFactory.Create(location, Guid.NewGuid());
            ((SearchDefinition)definition).SearchLevel = SearchLevel.Full;
            var scanDefinition = new ScanDefinition
            {
                SearchDefinitions = new[] { definition },
                MaxNestedContainerDepth = 3,
                SearchAlerts = alertsFile == null ? new List<SearchAlert>() : SearchAlert.FromTxtFile(alertsFile, true, false).ToList(),
            };
            return scanDefinition;
        }

        /// <summary>
        /// A case made the way the engine makes one (CaseSession: the case writer factory and its NcfCaseGenerator
        /// write the examiner, case, product and scan), whose scan holds the scan definition. The engine stores the
        /// scan definition outside this assembly, so the command adds that scan attribute itself. A job run on the scan
        /// is recorded as the engine's job runner records one: its type, scan and status, and its parameters as the
        /// jobParams and jobVersion attributes.
        /// </summary>
        private void WriteCase(string caseFolder, string scanDefinitionJson, Guid jobType, string jobParameters)
        {
            using (var session = _sessions())
            {
                var factory = session.Open(caseFolder, "1", "host");
                using (var writer = factory.Create())
                {
                    // StartScan comes first, because the attribute and job status below refer to
                    // writer.Scan and its ScanId.
                    writer.StartScan(DateTime.Now);
                    writer.ManagerProvider.Scan.AddScanAttribute(writer.Scan, "ScanDef", scanDefinitionJson);
                    var jobId = Guid.NewGuid();
                    writer.ManagerProvider.JobStatusManager.SetJobStatus(jobId, jobType, writer.Scan.ScanId, JobActionStatus.Completed);
                    writer.ManagerProvider.JobStatusManager.SetJobAttribute(jobId, "jobParams", jobParameters);
                    writer.ManagerProvider.JobStatusManager.SetJobAttribute(jobId, "jobVersion", "1");
                    writer.CompleteScan(DateTime.Now, ScanStatus.ExitCodeSucceeded, out _);
                }

                // Finish runs after the writer is disposed and before the session is.
                factory.Finish();
            }
        }

        private static void PrintDefinitions(IEnumerable<ISearchDefinition> definitions, TextWriter output)
        {
            foreach (var definition in definitions)
            {
                var location = definition.LocationInfo;
                // The file system is named by FileSystemInfo first, then by the file system's
                // type, else "none". A null location also prints "none".
                output.WriteLine($"  {definition.SearchDefinitionType} {location?.FriendlyName}: level {definition.SearchLevel}, file system {location?.FileSystemInfo?.Name ?? location?.FileSystem?.GetType().Name ?? "none"}, types [{string.Join(", ", definition.SearchTypes)}]");
            }
        }

        /// <summary>The names of the folders and files at the root of a file system, sorted.</summary>
        private static IEnumerable<string> RootEntries(IFileSystem fileSystem)
        {
            var root = fileSystem.FilePathSeparator.ToString();
            // Each entry keeps its last path segment after trailing separators are trimmed, for
            // example "\Windows\" gives "Windows". Ordinal sorting keeps the order independent of
            // culture.
            return fileSystem.GetDirectories(root).Concat(fileSystem.GetFiles(root, "*"))
                .Select(p => p.TrimEnd(fileSystem.FilePathSeparator).Split(fileSystem.FilePathSeparator).Last()).OrderBy(n => n, StringComparer.Ordinal);
        }

        /// <summary>
        /// Matching ignores case, and an unknown name throws ArgumentException.
        /// </summary>
        private static SearchLevel ParseLevel(string text) => (SearchLevel)Enum.Parse(typeof(SearchLevel), text, true);

        private static string TempFolder(string[] args, int index)
        {
            // Without an argument at that index, a fixed folder under the system temp path is
            // used. CreateDirectory leaves an existing folder as it is, so every call may create
            // it.
            var folder = args.Length > index ? args[index] : Path.Combine(Path.GetTempPath(), "zaldaro-definitions");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
