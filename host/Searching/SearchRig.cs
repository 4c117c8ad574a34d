using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Zaldaro.Analytics;
using Zaldaro.Application.Ief.Case;
using Zaldaro.Artifacts.Api;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Impl;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments;
using Zaldaro.Engine.Common.Search.Profiling.Performance;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.Engine.Profiling;
using Zaldaro.Features;
using Zaldaro.FileHashing;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Manager.FileSystems;
using Zaldaro.Manager.Helpers;
using Zaldaro.Manager.Syncing;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Disk;
using ICaseInfo = Zaldaro.Model.Case.ICaseInfo;

namespace Zaldaro.Engine.Host.Searching
{
    /// <summary>
    /// The calling engine's part for the searching commands: opens the case store (Case.mfdb) in a case folder,
    /// creates the case and scan records, and joins the case writer, the artifact engine with its e-mail artifact
    /// and the work farm the way CaseWriterFactory and the engine join them.
    /// </summary>
    public sealed class SearchRig : IDisposable
    {
        private readonly List<IDataStore> _stores = new List<IDataStore>();
        private readonly TempFileManager _tempFileManager;

        public SearchRig(string caseFolder, int threads, IFeatureManager features, IEnumerable<IOnArtifactHitFoundAction> actions = null)
        {
            Directory.CreateDirectory(caseFolder);
            CaseFolder = caseFolder;
            Features = features;
            Logger = new Zaldaro.Logging.Log4net.GenericLogger(Path.Combine(caseFolder, "search.log"), "search");
            Telemetry = new TelemetryLogManager(Path.Combine(caseFolder, "telemetry.log"));
            PlatformTranslator = new ArtifactPlatformTranslator();
            StopwatchFactory = new ExecutionStopwatchFactory();
            Status = SearchStatusController.Instance;
            Metrics = new PerformanceMetricsManager(Status);

            var typeIdFactory = TypeIdFactory.CreateDefaultInstance();
            string dbPath = Path.Combine(caseFolder, "Case.mfdb");
            var scanStateManager = new Zaldaro.Engine.Common.ScanState.ScanStateManager(Status, new CancellationTokenSource());
            var store = new DataStoreSQLite(typeIdFactory, new NcfRevisionManager(NcfRevisions.Ief3NcfRevisionArray), dbPath,
                new MissingConnectionErrorHandler(e => scanStateManager.FailScan(ScanStatus.CaseDbCaseDoesNotExist, e.Message), Logger), false);
            _stores.Add(store);
            var globalStore = new GlobalDataStoreSQLite(dbPath);
            var tagSyncing = new TagSyncingHelper(new ArtifactFileHitGenerator(), new SourceDataPackageFetcher(new EvidenceNumberFactory()),
                new SourceFragmentHelper(new FileSystemDataLocalizer(System.Globalization.CultureInfo.CurrentCulture)), new TagSyncingScanHelper());
            var provider = new ManagerProvider(typeIdFactory, store, globalStore, DataStoreUsageHint.Search,
                new ManagerFactory(Zaldaro.Manager.Behaviours.ApplicationBehaviourProvider.Empty), null, null, tagSyncing,
                filteringService: new FilteringServiceWrapper(typeIdFactory, dbPath));

            var attachmentConfiguration = new AttachmentConfigurationFactory(features).Create(caseFolder);
            var user = new HostUser("examiner");
            var caseInfo = new HostCaseInfo(Path.GetFileName(Path.GetFullPath(caseFolder).TrimEnd(Path.DirectorySeparatorChar)));
            var scan = new HostScan(typeIdFactory.CreateLegacyId<ScanTypeId>(), caseInfo, DateTime.Now);
            var details = new CaseDetails(caseInfo, caseFolder, null, null,
                new IScanDetails[] { new ReadOnlyScanDetails(scan, user, null, caseInfo.Name, 0, 0) });
            var records = new NcfCaseGenerator().GenerateCaseRecords(details, provider, attachmentConfiguration, DateTime.Now, "Zaldaro", "1.0");
            ICaseInfo caseRecord = records.CaseInfo;
            IScan scanRecord = records.Scans.First().Scan;

            var tempFileManager = _tempFileManager = new TempFileManager(Path.Combine(Path.GetTempPath(), "zaldaro-" + Guid.NewGuid().ToString("N")));
            var keyGenerator = new SourceKeyGenerator();
            SharedHits = new SharedEngineHitsCollection(new ConcurrentQueue<IEngineHit>());
            var sourceHelper = new SourceHelperFactory().Create(provider);
            var fragmentSourceHelper = new FragmentSourceHelperFactory().Create(sourceHelper, keyGenerator);
            var versionCache = new ArtifactVersionCacheFactory().Create(store, provider);
            var hitConverter = new CaseHitConverterFactory(SharedHits).Create(versionCache, fragmentSourceHelper, store.DateTimeFormatter);
            var attachmentManager = new CaseAttachmentManagerFactory().Create(store, caseRecord, attachmentConfiguration);
            var actionsController = new CaseArtifactWriterOnHitFoundActionsControllerFactory(new ShimCategorizedHitFragmentFactory(attachmentManager))
                .Create((actions ?? new IOnArtifactHitFoundAction[] { new NullOnArtifactHitFoundAction() }).ToList(), CancellationToken.None);
            var sourcePathProvider = new SourcePathProvider(provider);
            var scanPlatformTranslator = new ScanPlatformTranslator();
            var locationToSource = new LocationToSourceConverter(sourcePathProvider, store, provider);
            var rootSourceHelper = new RootSourceHelper();
            var rootSourceFactory = new RootSourceFactory(new IRootSourceTypeFactory[]
            {
                new ContainerImageRootSourceFactory(provider, scanPlatformTranslator, locationToSource, rootSourceHelper),
                new DefaultRootSourceFactory(provider, scanPlatformTranslator)
            }, rootSourceHelper);

            CaseWriter = new CaseWriter(Logger, store, provider, caseRecord, scanRecord, attachmentConfiguration, attachmentManager,
                new CaseAttachmentContentManagerFactory(false), sourcePathProvider, features, tempFileManager,
                new AccessibilityWriterFactory(provider).Create(), new ISourceNameSanitizer[] { new WhitespaceToHexSanitizer() },
                new CategorizeFilesWithHashImporter(Logger, null), hitConverter, SharedHits, new ContentHasher(Logger), actionsController,
                new TextExtractorProviderFactory(tempFileManager), threads, new RootSourceLocationFactory(new SourceTypeHelper()), rootSourceFactory,
                locationToSource, scanStateManager, new DefaultSourcePathSanitizer(sourcePathProvider, keyGenerator), fragmentSourceHelper,
                Telemetry, new DiscUtilsSourceAttributeConverter(store.DateTimeFormatter), new DedupingIdentifierGenerator(), versionCache,
                new WorkerThreadFactory(), keyGenerator, store.DateTimeFormatter);

            Artifact = new EmailAddressArtifact(Gatherer);
            Engine = new ArtifactEngine(new IArtifact[] { Artifact }, Gatherer);
            ProblemReporter = new SourceProblemReporter(Logger, CaseWriter);
            Threads = threads;
        }

        public int Threads { get; }

        /// <summary>Starts the work farm of the engine for the given search definitions.</summary>
        public ThreadWorkFarm StartFarm(IEnumerable<ISearchDefinition> definitions)
        {
            Farm = new ThreadWorkFarm(Features, new ConcurrentQueue<ReturnQueueWorkItem>(), Threads, Engine, CaseWriter, definitions,
                Metrics, Metrics, new Zaldaro.Engine.Common.TimeoutHelper(Logger), StopwatchFactory, PlatformTranslator, ProblemReporter);
            return Farm;
        }

        /// <summary>A step of the caller run once the search information is set up (E7 reloads hit hashes there).</summary>
        public Action<Zaldaro.Application.Search.SearchDefinitions.SearchInformation> BeforeSearch { get; set; }

        /// <summary>Reads the first column of a query on the case store.</summary>
        public List<string> Query(string sql)
        {
            CaseWriter.CaseDataStore.Flush();
            var result = new List<string>();
            using (var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + Path.Combine(CaseFolder, "Case.mfdb")))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result.Add(Convert.ToString(reader.GetValue(0)));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>Counts the rows of one table of the case store (hit, hit_hash, source, ...).</summary>
        public long CountRows(string table)
        {
            CaseWriter.CaseDataStore.Flush();
            using (var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + Path.Combine(CaseFolder, "Case.mfdb")))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT count(*) FROM " + table;
                    return (long)command.ExecuteScalar();
                }
            }
        }

        public string CaseFolder { get; }
        public IFeatureManager Features { get; }
        public ILogger Logger { get; }
        public TelemetryLogManager Telemetry { get; }
        public IPlatformTranslator PlatformTranslator { get; }
        public IExecutionStopwatchFactory StopwatchFactory { get; }
        public SearchStatusController Status { get; }
        public PerformanceMetricsManager Metrics { get; }
        public SharedEngineHitsCollection SharedHits { get; }
        public CaseWriter CaseWriter { get; }
        public EngineGatherer Gatherer { get; } = new EngineGatherer();
        public EmailAddressArtifact Artifact { get; }
        public ArtifactEngine Engine { get; }
        public ISourceProblemReporter ProblemReporter { get; }
        public ThreadWorkFarm Farm { get; private set; }

        public void Dispose()
        {
            Farm?.Stop();
            Engine.Dispose();
            CaseWriter.Dispose();
            _tempFileManager.Dispose();
            foreach (var store in _stores)
            {
                store.Flush();
                (store as IDisposable)?.Dispose();
            }
        }
    }

    /// <summary>The case the examiner names for a scan (the calling engine's input to NcfCaseGenerator).</summary>
    internal sealed class HostCaseInfo : ICaseInfo
    {
        public HostCaseInfo(string name)
        {
            Name = name;
            Number = name;
        }

        public Guid CaseInfoId { get; } = Guid.NewGuid();
        public string Number { get; }
        public string Name { get; }
        public DateTime CreatedOn { get; } = DateTime.UtcNow;
        public Guid CreatedBy { get; } = Guid.NewGuid();
        public DateTime? DeletedOn => null;
        public Guid? DeletedBy => null;
        public bool IsDeleted => false;
        public bool Equals(ICaseInfo other) => other != null && other.CaseInfoId == CaseInfoId;
    }

    internal sealed class HostUser : IUserInfo
    {
        public HostUser(string name)
        {
            Name = name;
        }

        public Guid UserInfoId { get; } = Guid.NewGuid();
        public Guid UserId { get; } = Guid.NewGuid();
        public string Name { get; }
        public bool Equals(IUserInfo other) => other != null && other.UserInfoId == UserInfoId;
    }

    internal sealed class HostScan : IScan
    {
        public HostScan(ScanTypeId scanId, ICaseInfo caseInfo, DateTime start)
        {
            ScanId = scanId;
            CaseInfoId = caseInfo.CaseInfoId;
            Start = start;
            Name = caseInfo.Name;
        }

        public ScanTypeId ScanId { get; }
        public Guid CaseInfoId { get; }
        public Guid ProductConfigId { get; } = Guid.NewGuid();
        public DateTime Start { get; }
        public DateTime? End => null;
        public ScanStatus Status => ScanStatus.InProgress;
        public string Name { get; }
        public Guid ScannedBy { get; } = Guid.NewGuid();
        public bool Equals(IScan other) => other != null && other.ScanId == ScanId;
    }

    /// <summary>The engine's translation of a root source's platform to the case's scan platform.</summary>
    internal sealed class ScanPlatformTranslator : IEngineTranslator<ScanPlatformType, Platform>
    {
        public Platform ToEngineType(ScanPlatformType value)
        {
            switch (value)
            {
                case ScanPlatformType.Windows: return Platform.Windows;
                case ScanPlatformType.MacOS: return Platform.MAC;
                case ScanPlatformType.Linux: return Platform.Linux;
                case ScanPlatformType.IOS: return Platform.iOS;
                case ScanPlatformType.Android: return Platform.Android;
                default: return Platform.Unknown;
            }
        }

        public ScanPlatformType ToApiType(Platform value)
        {
            if ((value & Platform.Windows) != 0) return ScanPlatformType.Windows;
            if ((value & Platform.MAC) != 0) return ScanPlatformType.MacOS;
            if ((value & Platform.Linux) != 0) return ScanPlatformType.Linux;
            if ((value & Platform.IosMask) != 0) return ScanPlatformType.IOS;
            if ((value & Platform.Android) != 0) return ScanPlatformType.Android;
            return ScanPlatformType.Computer;
        }
    }
}
