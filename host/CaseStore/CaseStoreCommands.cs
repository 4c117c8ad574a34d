using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Common.Features;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search.ProblemPublisher;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Manager;
using Zaldaro.Model.Case.Errors;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Monads;
using Zaldaro.Artifacts.Api.Engine;

namespace Zaldaro.Engine.Host.CaseStore
{
    /// <summary>
    /// Commands of the case-store and source jobs.
    /// </summary>
    public sealed class CaseStoreCommands : ICommandGroup
    {
        /// <summary>
        /// Each call resolves a new session (CaseSession is registered with no lifetime), each with
        /// its own temporary folder.
        /// </summary>
        private readonly Func<CaseSession> _sessions;
        private readonly IMimeTypeRetriever _mimeTypeRetriever;
        private readonly FileEnumeratorFactory _fileEnumeratorFactory;
        /// <summary>
        /// The sources of the latest Run. They are cleared at the start of each Run and stay filled
        /// after it returns, which Reload relies on.
        /// </summary>
        private readonly List<ISource> _written = new List<ISource>();

        public CaseStoreCommands(Func<CaseSession> sessions, IMimeTypeRetriever mimeTypeRetriever, FileEnumeratorFactory fileEnumeratorFactory)
        {
            _sessions = sessions;
            _mimeTypeRetriever = mimeTypeRetriever;
            _fileEnumeratorFactory = fileEnumeratorFactory;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["case-create"] = new Command("<case folder> <evidence folder> [legacy] [cancel] [type=<case type>] [logo=<image>] [network=<file of the evidence>]", 2, CreateCase);
            table["case-scan-attributes"] = new Command("<case folder> <evidence folder> <searching mode>", 3, ScanAttributes);
            table["case-problem"] = new Command("<case folder> <evidence folder>", 2, Problem);
            table["case-derived"] = new Command("<case folder> <evidence folder>", 2, Derived);
            table["case-reload"] = new Command("<case folder> <evidence folder>", 2, Reload);
            table["case-null"] = new Command("<case folder> <evidence folder>", 2, NullCase);
        }

        /// <summary>
        /// Opens the case in a folder, writes the case, scan, notes and type, the root source of the
        /// evidence folder with its evidence record, a source for each entry (parents, hashes, attributes, MIME
        /// type, accessibility) and a slack child, and prints what the case file holds; with legacy, the files are
        /// written by string path, the legacy way.
        /// </summary>
        private int CreateCase(string[] args, TextWriter output)
        {
            // "legacy" may appear anywhere after the two folders.
            bool legacy = args.Skip(2).Contains("legacy");
            return Run(args, output, legacy, (session, writer, searchInfo, searchDef) =>
            {
                // The well-known root searchable source resolves to the search's root source.
                output.WriteLine($"special source: {session.Configuration.SpecialSourceRepository.ResolveSource(RootSearchableSource.RootSearchableSourceId, searchInfo)?.Value}");
                // The evidence root's attributes from its file system, written through the library's attribute writer.
                var root = searchInfo.OriginalSource;
                // The case store's own date formatter is used so attribute dates match the case
                // file's format. Attributes the converter cannot map come back null and are
                // dropped.
                var converter = new DiscUtilsSourceAttributeConverter(writer.CaseDataStore.DateTimeFormatter);
                new SourceAttributeWriter(writer.ManagerProvider.Source).WriteSourceAttributes(root,
                    searchInfo.FileSystem.Root.GetSourceAttributes().Select(converter.Convert).Where(a => a != null).ToList(),
                    Optional.None<IDbTransaction>(), CancellationToken.None).Wait();
                foreach (var attribute in writer.ManagerProvider.Source.GetSourceAttributes(root))
                {
                    output.WriteLine($"root attribute: {attribute.Name} | {attribute.Value}");
                }
            });
        }

        /// <summary>Records the scan's settings and timings as scan attributes, read back by their names.</summary>
        private int ScanAttributes(string[] args, TextWriter output)
        {
            // The parse is case-sensitive and also accepts a number. An unknown name throws before
            // any case is opened.
            var mode = (SearchingMode)Enum.Parse(typeof(SearchingMode), args[2]);
            return Run(args, output, false, (session, writer, searchInfo, searchDef) =>
            {
                // Fixed values: 90.5 seconds and two keywords, so the stored attributes are
                // predictable.
                var summary = new CaseSummary { SearchingMode = mode, SearchDuration = TimeSpan.FromSeconds(90.5), KeywordCount = 2 };
                summary.Notes.Add("a note");
                var summaryWriter = new DatabaseCaseSummaryWriter(new AxiomModeProvider(false), new VersionHelper(), args[0],
                    session.Configuration.FeatureManager);
                // The pre-scan summary is written first and the full summary after it, both for
                // the case folder in args[0].
                summaryWriter.WritePreScanSummary(summary, writer.ManagerProvider.Scan, writer.Scan, args[0]);
                summaryWriter.WriteSummary(summary, writer.ManagerProvider.Scan, writer.Scan, args[0]);
                // The name the re-scan reads the searching mode under (PostProcessingHelper).
                var read = writer.ManagerProvider.Scan.GetScanAttribute(writer.Scan, ScanProcessingDetails.SearchingMode.ToString());
                output.WriteLine($"searching mode read back: {read?.Value ?? "(none)"}");
            }, "SELECT name, value FROM scan_attribute ORDER BY rowid", "scan attribute");
        }

        /// <summary>Records an artifact's problem on a file source and a failed search location.</summary>
        private int Problem(string[] args, TextWriter output)
        {
            return Run(args, output, false, (session, writer, searchInfo, searchDef) =>
            {
                // CurrentSource is the first file written, or null when the evidence holds no
                // file.
                searchDef.ParentSource = searchInfo.CurrentSource;
                var publisher = new DatabaseProblemPublisher(writer.Scan, searchInfo, writer.ManagerProvider.SourceException,
                    new FragmentSourceHelper(new SourceHelper(writer.ManagerProvider), session.Configuration.SourceKeyGenerator), null,
                    writer.CaseInfo, writer.ManagerProvider,
                    session.Configuration.ArtifactVersionCacheFactory.Create(writer.CaseDataStore, writer.ManagerProvider), session.Logger);
                publisher.PublishProblem(new EmailAddressArtifact(), new RootSearchableSource(SearchType.AllFilesAndFolders, PlatformIds.Windows, searchDef),
                    ErrorGroupRegistry.MissingData, ErrorReasonRegistry.GenericFailure, new IOException("unreadable"), "details");

                var reporter = new ScanProblemReporter(new ScanProblemManager(writer.CaseDataStore), new ExceptionToErrorReasonConverter(), writer.Scan.ScanId);
                var location = CaseSession.FolderLocation(searchInfo.FileSystem, args[1]);
                // The friendly name is changed after the location is built, so the scan_problem
                // row shows "missing" instead of the folder name.
                location.FriendlyName = "missing";
                reporter.HandleSearchLocationFailed(this, new SearchLocationFailedEventArgs(new DirectoryNotFoundException("no such folder"), location));
            }, "SELECT s.value, e.reason, t.name FROM source_exception e JOIN source s ON s.source_id = e.source_id JOIN source_tag st ON st.source_id = s.source_id JOIN tag t ON t.tag_id = st.tag_id", "source exception",
               "SELECT location, reason, format_parameters FROM scan_problem", "scan problem");
        }

        /// <summary>Stores two derived search definitions of the scan, then one more, and reads them back.</summary>
        private int Derived(string[] args, TextWriter output)
        {
            return Run(args, output, false, (session, writer, searchInfo, searchDef) =>
            {
                var manager = new DerivedSearchDefinitionManager(writer.ManagerProvider, new LocationInfoFactory(), session.Configuration.FeatureManager, session.Logger);
                // Depths 1 and 2 tell the two definitions apart when they are read back.
                var first = new SearchDefinition(SearchDefType.FilesAndFolders, Guid.NewGuid(), 1) { LocationInfo = CaseSession.FolderLocation(searchInfo.FileSystem, args[1]) };
                var second = new SearchDefinition(SearchDefType.FilesAndFolders, Guid.NewGuid(), 2) { LocationInfo = CaseSession.FolderLocation(searchInfo.FileSystem, args[1]) };
                // The definitions are added in two separate calls, so the read-back shows whether
                // the second call kept the first.
                manager.AddSearchDefinitions(writer.Scan, new ISearchDefinition[] { first });
                manager.AddSearchDefinitions(writer.Scan, new ISearchDefinition[] { second });
                foreach (var definition in manager.GetSearchDefinitions(writer.Scan))
                {
                    // "same id" is true when a definition read back keeps one of the original
                    // GUIDs.
                    output.WriteLine($"derived definition: depth {definition.BacklogDepth} location {definition.LocationInfo?.FriendlyName} same id {(definition.Guid == first.Guid || definition.Guid == second.Guid)}");
                }
            }, "SELECT name, length(value) FROM scan_attribute WHERE name = 'DerivedSearchDefinitions'", "scan attribute (characters)");
        }

        /// <summary>Writes the case, then opens it again and reloads the sources of its evidence for a re-scan.</summary>
        private int Reload(string[] args, TextWriter output)
        {
            // This is set only if the first Run reached its callback. Run returns nonzero before
            // that, so the early return below keeps a null from reaching the reload.
            SearchDefinition written = null;
            int code = Run(args, output, false, (session, writer, searchInfo, searchDef) =>
            {
                written = searchDef;
                // Only child folders are listed, with the paths the first search's explored
                // sources give them.
                foreach (var source in _written.Where(w => w.SourceType == SourceType.ChildFolder))
                {
                    output.WriteLine($"written: {source.SourceType} {source.Value} as {searchInfo.ScanInformation.ExploredSources.GetPathBySource(source)}");
                }
            },
                "SELECT evidence_number, search_mode FROM source_evidence", "written evidence");
            if (code != 0)
            {
                return code;
            }

            // A second session on the same case folder, opening the case the first Run wrote, with
            // a new temporary folder.
            using (var session = _sessions())
            {
                var factory = session.Open(args[0], "CASE-1", "examiner");
                using (var writer = factory.Create())
                {
                    // A fresh SearchInformation has no explored sources, so anything found below
                    // came from the case file.
                    var searchInfo = CaseSession.FolderSearch(args[1], "EV-1", out var fileSystem);
                    // This changes the definition from the first run before it is handed to the
                    // reloader.
                    written.SearchingMode = SearchingMode.ParseOnly;
                    var reloader = new SourceReloader(writer);
                    // The root is reloaded first; the evidence it returns feeds the reload of the
                    // other sources.
                    var (root, evidence) = reloader.ReloadRootSource(searchInfo, written);
                    reloader.ReloadSources(searchInfo, written, evidence);
                    output.WriteLine($"reloaded root: {root.Value} evidence {evidence.EvidenceNumber}");
                    // _written still holds the first Run's sources, because only Run clears it.
                    foreach (var source in _written)
                    {
                        var reloaded = searchInfo.ScanInformation.ExploredSources.GetBySourceId(source.SourceId);
                        output.WriteLine(reloaded == null ? $"not reloaded: {source.SourceType} {source.Value}"
                            : $"reloaded: {source.SourceType} {source.Value} as {searchInfo.ScanInformation.ExploredSources.GetPathBySource(reloaded)}");
                    }
                }

                // The factory is finished before the case file is read below, after the session
                // closes.
                factory.Finish();
            }

            PrintRows(Path.Combine(args[0], "Case.mfdb"), output, "SELECT evidence_number, search_mode FROM source_evidence", "evidence");
            return 0;
        }

        /// <summary>The same search with case writing off (the profiling feature): nothing reaches the case file.</summary>
        private int NullCase(string[] args, TextWriter output)
        {
            // Case writing is off and no queries are passed, so Run prints "case file: none"
            // unless a Case.mfdb is already in the folder.
            return Run(args, output, false, (session, writer, searchInfo, searchDef) =>
                output.WriteLine($"writer: {writer.GetType().Name}, root {searchInfo.OriginalSource?.Value}"), true, null);
        }

        private int Run(string[] args, TextWriter output, bool legacy, Action<CaseSession, ICaseWriter, SearchInformation, SearchDefinition> more,
            params string[] queries)
        {
            return Run(args, output, legacy, more, false, queries);
        }

        private int Run(string[] args, TextWriter output, bool legacy, Action<CaseSession, ICaseWriter, SearchInformation, SearchDefinition> more,
            bool noCaseWriting, params string[] queries)
        {
            // Only the evidence folder is checked. Open creates the case folder when it is
            // missing.
            string caseFolder = args[0];
            string evidenceFolder = args[1];
            if (!Directory.Exists(evidenceFolder))
            {
                output.WriteLine($"error: no evidence folder {evidenceFolder}");
                return 1;
            }

            using (var session = _sessions())
            {
                var factory = session.Open(caseFolder, "CASE-1", "examiner", noCaseWriting);
                // The case type and logo the user chose.
                var caseInfo = (Zaldaro.Application.Ief.Case.CaseInfo)session.ScanDefinition.CaseInfo;
                // Options are read before the ancillary information is written, which takes the
                // case type and logo from this case info. When an option repeats, the last one
                // wins.
                foreach (var option in args.Skip(2))
                {
                    if (option.StartsWith("type="))
                    {
                        // Substring(5) strips "type=".
                        caseInfo.CaseType = new CustomCaseType(option.Substring(5), 7);
                    }
                    else if (option.StartsWith("logo="))
                    {
                        // The logo path is resolved against the current directory.
                        caseInfo.CrestPath = Path.GetFullPath(option.Substring(5));
                    }
                }

                using (var writer = factory.Create())
                {
                    // The scan is started before any source is written.
                    writer.StartScan(DateTime.Now);
                    new AncillaryWriter().WriteAncillaryInformation(writer.CaseInfo, session.ScanDefinition.CaseInfo,
                        writer.ManagerProvider, new CaseTypes(new ICaseType[0]));

                    var searchInfo = CaseSession.FolderSearch(evidenceFolder, "EV-1", out var fileSystem);
                    var searchDef = new SearchDefinition { LocationInfo = CaseSession.FolderLocation(fileSystem, evidenceFolder) };
                    // The root must exist before the entries, which are created under its explored
                    // path.
                    var root = writer.SourceWriter.CreateRootSource(searchInfo, searchDef, searchDef.LocationInfo);
                    // The engine's part (SearchInfoInitializer): entries hang from the root's explored key.
                    searchInfo.OriginalSource = root;
                    searchInfo.FileFolderSourcePrefix = searchInfo.ScanInformation.ExploredSources.GetPathBySource(root);

                    // Each network= option makes its own root with evidence number "EV-2". It
                    // shares the main search's ScanInformation, so both roots land in the same
                    // explored sources.
                    foreach (var option in args.Skip(2).Where(o => o.StartsWith("network=")))
                    {
                        // A file of the evidence searched on its own as a network location; a container the
                        // definition searches becomes a file-system root.
                        var networkInfo = new SearchInformation(SourceType.NetworkLocation, new IFileSystem[] { fileSystem }, searchInfo.ScanInformation)
                        {
                            EvidenceNumber = "EV-2",
                            InitialSource = searchInfo.InitialSource,
                            Platform = searchInfo.Platform,
                        };
                        var networkLocation = CaseSession.FolderLocation(fileSystem, evidenceFolder);
                        // Substring(8) strips "network=".
                        networkLocation.Path = new List<string> { option.Substring(8) };
                        var networkDef = new SearchDefinition { LocationInfo = networkLocation, BacklogItems = BacklogItem.EmbeddedContainers };
                        var networkRoot = writer.SourceWriter.CreateRootSource(networkInfo, networkDef, networkLocation);
                        output.WriteLine($"network root: {networkRoot.SourceType} {networkRoot.Value}");
                    }

                    ISource firstFile = null;
                    // Clearing stops a previous command's sources from mixing into this run's
                    // list.
                    _written.Clear();
                    _written.Add(root);
                    // The files of the evidence as the engine enumerates them (folders are created as the parents of
                    // their files).
                    var (_, files) = _fileEnumeratorFactory.Create(fileSystem, null, session.Logger).EnumerateFiles(fileSystem.Root.Path, true, int.MaxValue);
                    foreach (var path in files)
                    {
                        var entry = fileSystem.GetEntry(path);
                        // The legacy writer creates sources by string path.
                        var source = legacy ? writer.SourceWriter.CreateSourceForFile(searchInfo, path)
                            : writer.SourceWriter.CreateSourceForEntry(searchInfo, entry);
                        _written.Add(source);
                        // Only files get a MIME type. The first file is remembered for the slack,
                        // the uninitialized area and CurrentSource.
                        if (entry is IFile file)
                        {
                            firstFile = firstFile ?? source;
                            using (var stream = file.Content.GetStream())
                            {
                                _mimeTypeRetriever.WriteMimeType(stream, source, writer.SourceWriter);
                            }
                        }
                    }

                    // With no files in the evidence, no slack or uninitialized-area source is
                    // made.
                    if (firstFile != null)
                    {
                        _written.Add(writer.SourceWriter.CreateFileSlackSource(searchInfo, firstFile));
                        _written.Add(writer.SourceWriter.CreateUninitializedFileAreaSource(searchInfo, firstFile));
                    }

                    // The folders written as the files' parents.
                    foreach (var source in _written.Where(w => w != null).ToList())
                    {
                        // Each source's ancestors are walked upward. The walk stops at the root,
                        // at a source already listed, or at the top, so each folder is added once.
                        for (var parent = writer.ManagerProvider.Source.GetBySourceId(source.ParentSourceId);
                             parent != null && parent.SourceId != root.SourceId && !_written.Any(w => w.SourceId == parent.SourceId);
                             parent = writer.ManagerProvider.Source.GetBySourceId(parent.ParentSourceId))
                        {
                            _written.Add(parent);
                        }
                    }

                    // This is set before the command's callback, which reads it.
                    searchInfo.CurrentSource = firstFile;
                    more?.Invoke(session, writer, searchInfo, searchDef);
                    // The scan completes, or is cancelled when asked.
                    if (args.Skip(2).Contains("cancel"))
                    {
                        writer.CancelScan(DateTime.Now);
                    }
                    else
                    {
                        // The status returned through out is not used.
                        writer.CompleteScan(DateTime.Now, ScanStatus.ExitCodeSucceeded, out _);
                    }
                }

                // The factory is finished before the case file is read below.
                factory.Finish();
            }

            var databasePath = Path.Combine(caseFolder, "Case.mfdb");
            if (!File.Exists(databasePath))
            {
                output.WriteLine("case file: none");
                return 0;
            }

            // With no queries, the whole case is printed.
            if (queries == null || queries.Length == 0)
            {
                PrintCase(databasePath, output);
            }
            else
            {
                // Queries come in pairs of SQL and label; an odd trailing entry is ignored.
                for (int i = 0; i + 1 < queries.Length; i += 2)
                {
                    PrintRows(databasePath, output, queries[i], queries[i + 1]);
                }
            }

            return 0;
        }

        /// <summary>Prints the case, scan, sources, attributes and evidence the case file holds.</summary>
        internal static void PrintCase(string databasePath, TextWriter output)
        {
            using (var connection = new SQLiteConnection($"Data Source={databasePath}"))
            {
                connection.Open();
                // coalesce turns NULL into an empty string so every row keeps the same number of
                // fields.
                Query(connection, output, "case", "SELECT name, number, coalesce(logo, ''), coalesce(case_type_name, '') FROM case_info");
                Query(connection, output, "note", "SELECT note FROM case_note");
                Query(connection, output, "case attribute", "SELECT name, value FROM case_attribute WHERE name <> 'CaseFolder' ORDER BY rowid");
                Query(connection, output, "user", "SELECT name FROM user_info");
                Query(connection, output, "product", "SELECT coalesce(name, ''), version FROM product_config");
                Query(connection, output, "scan", "SELECT name, status FROM scan");
                Query(connection, output, "evidence", "SELECT evidence_number, location, search_mode FROM source_evidence");
                Query(connection, output, "source",
                    "SELECT s.source_type, s.value, s.location, coalesce(s.md5, ''), coalesce(p.value, '') FROM source s LEFT JOIN source p ON p.source_id = s.parent_source_id ORDER BY s.rowid");
                // Only these attribute names are printed.
                Query(connection, output, "attribute",
                    "SELECT s.value, a.name, a.value FROM source_attribute a JOIN source s ON s.source_id = a.source_id WHERE a.name IN ('ScanPlatformType', 'OriginalLocation', 'MimeType', 'SHA256Hash', 'IsUserAccessible', 'LogicalFileSize') ORDER BY a.rowid");
            }
        }

        private static void PrintRows(string databasePath, TextWriter output, string sql, string label)
        {
            // Each call opens its own connection and closes it on return.
            using (var connection = new SQLiteConnection($"Data Source={databasePath}"))
            {
                connection.Open();
                Query(connection, output, label, sql);
            }
        }

        private static void Query(SQLiteConnection connection, TextWriter output, string label, string sql)
        {
            using (var command = new SQLiteCommand(sql, connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Columns named exactly source_type or status are printed as enum names, so
                    // aliasing them would print raw numbers. NULL prints as empty.
                    var values = Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? ""
                        : reader.GetName(i) == "source_type" ? ((SourceType)reader.GetInt32(i)).ToString()
                        : reader.GetName(i) == "status" ? ((ScanStatus)reader.GetInt32(i)).ToString()
                        : Convert.ToString(reader.GetValue(i)));
                    output.WriteLine($"{label}: {string.Join(" | ", values)}");
                }
            }
        }
    }
}
