using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.Application.Ief.Case;
using Zaldaro.Artifacts.Api;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Data;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Monitors;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.Search.Profiling.Performance;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Profiling;
using Zaldaro.Features;
using Zaldaro.Licensing.Interfaces;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities;
using IefCaseInfo = Zaldaro.Application.Ief.Case.CaseInfo;

namespace Zaldaro.Engine.Host.Searching
{
    /// <summary>
    /// The calling engine's part for the searching commands: the scan definition of one case folder, the application
    /// configuration (telemetry, case summary and its writers, search environment), and the case writer made by
    /// CaseWriterFactoryFactory and CaseWriterFactory, with the caller's hit-found actions (or the factories of them),
    /// the artifact engine, its e-mail artifact (and the caller's artifacts) and the work farm.
    /// </summary>
    public sealed class SearchRig : IDisposable
    {
        private readonly string _tempFolder;

        /// <summary>
        /// Actions and factories may each be null and are treated as empty. threads goes to both
        /// the case writer factory and the work farm.
        /// </summary>
        internal SearchRig(string caseFolder, int threads, IFeatureManager features, IEnumerable<IOnArtifactHitFoundAction> actions,
            SearchRigParts parts, IEnumerable<IOnArtifactHitFoundActionFactory> factories = null, IEnumerable<IArtifact> artifacts = null)
        {
            // Created first because the log and telemetry files below are placed in it.
            Directory.CreateDirectory(caseFolder);
            CaseFolder = caseFolder;
            Features = features;
            Logger = new Zaldaro.Logging.Log4net.GenericLogger(Path.Combine(caseFolder, "search.log"), "search");
            Telemetry = new TelemetryLogManager(Path.Combine(caseFolder, "telemetry.log"));
            PlatformTranslator = new ArtifactPlatformTranslator();
            StopwatchFactory = new ExecutionStopwatchFactory();
            Status = SearchStatusController.Instance;
            Metrics = new PerformanceMetricsManager(Status);
            // Unique per rig. Dispose deletes it.
            _tempFolder = Path.Combine(Path.GetTempPath(), "zaldaro-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_tempFolder);

            ScanDefinition = new ScanDefinition
            {
                CaseInfo = new IefCaseInfo
                {
                    CasePath = Path.GetDirectoryName(caseFolder),
                    CaseFolderName = Path.GetFileName(caseFolder),
                    CaseNumber = Path.GetFileName(caseFolder),
                    ExaminerName = Environment.UserName,
                },
                SearchDefinitions = new ISearchDefinition[0],
                Keywords = new List<Keyword>(),
                BacklogItemsToSearch = new Dictionary<Platform, BacklogItem>(),
            };
            ScanStateManager = new ScanStateManager(Status, new CancellationTokenSource());
            Settings = new InMemoryApplicationSettings();
            var dynamicImager = new DynamicImager(null, ScanStateManager, ScanDefinition.CaseInfo, Settings, new EvidenceSourceToSearchDefinitionConverter(null, null));
            // The same collection goes to the hit converter factory and to the configuration, so
            // both work on one queue.
            var sharedHits = new SharedEngineHitsCollection(new ConcurrentQueue<IEngineHit>());
            Cpu = new CpuMonitor(TimeSpan.FromMilliseconds(100));
            Ram = new RamMonitor(TimeSpan.FromMilliseconds(100));
            Configuration = new ApplicationConfiguration(
                new SearchApplicationConfig("Zaldaro Engine Host", _tempFolder, null, dynamicImager, null, null, null),
                null, null, Logger, Settings, new RefusingLicenseManager(), Telemetry, null, new SourceKeyGenerator(), features,
                new VersionHelper(), null, null, null, null, parts.EnvironmentFactory.Create(), null, new SpecialSourceRepository(),
                Logger, Logger, Logger, Logger, Logger, null, null, new CaseSummary(new List<IResourceMonitor> { Cpu, Ram }),
                new List<ICaseSummaryWriter> { parts.TextWriter(), parts.XmlWriter() }, null, null, null, null,
                Zaldaro.Utilities.Monads.Optional.None<string>(), new ArtifactVersionCacheFactory(), new SourceHelperFactory(),
                new FragmentSourceHelperFactory(), new CaseHitConverterFactory(sharedHits), sharedHits, new List<string>(), new AncillaryWriter());
            // Each given action is wrapped as a factory. These come before the caller's own
            // factories.
            var actionFactories = (actions ?? Enumerable.Empty<IOnArtifactHitFoundAction>())
                .Select(a => (IOnArtifactHitFoundActionFactory)new GivenActionFactory(a)).Concat(factories ?? Enumerable.Empty<IOnArtifactHitFoundActionFactory>()).ToList();
            Factory = parts.FactoryFactory.Create(Logger, ScanDefinition, Configuration, new ScanContext(DateTime.Now, caseFolder),
                parts.ScanPlatformTranslator, null, actionFactories, parts.NestedContainerManager, threads, ScanStateManager, CancellationToken.None);
            // The cast throws if the factory makes any other kind of case writer.
            CaseWriter = (CaseWriter)Factory.Create();

            // Gatherer is set by its initializer before the constructor body runs, so the artifact
            // and the engine share one gatherer.
            Artifact = new EmailAddressArtifact(Gatherer);
            Engine = new ArtifactEngine(new IArtifact[] { Artifact }.Concat(artifacts ?? Enumerable.Empty<IArtifact>()), Gatherer);
            // Filled after the engine is built, so the selection lists exactly the engine's
            // artifacts, the e-mail artifact first.
            ScanDefinition.ArtifactSelection = new Dictionary<Platform, IList<IArtifact>> { [Platform.Windows] = Engine.Artifacts.ToList() };
            // Needs the case writer, so it comes after it.
            ProblemReporter = new SourceProblemReporter(Logger, CaseWriter);
            Threads = threads;
        }

        public int Threads { get; }

        /// <summary>Starts the work farm of the engine for the given search definitions.</summary>
        public ThreadWorkFarm StartFarm(IEnumerable<ISearchDefinition> definitions)
        {
            // Each call replaces Farm, and Dispose stops only the last farm started.
            Farm = new ThreadWorkFarm(Features, new ConcurrentQueue<ReturnQueueWorkItem>(), Threads, Engine, CaseWriter, definitions,
                Metrics, Metrics, new Zaldaro.Engine.Common.TimeoutHelper(Logger), StopwatchFactory, PlatformTranslator, ProblemReporter);
            return Farm;
        }

        /// <summary>Reads the first column of a query on the case store.</summary>
        public List<string> Query(string sql)
        {
            // Flushed first so that the separate connection below sees pending writes.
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
                            // Convert.ToString turns a NULL column into an empty string.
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
                    // SQLite returns count(*) as a 64-bit integer, hence the cast to long.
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
        public ScanDefinition ScanDefinition { get; }
        public ApplicationConfiguration Configuration { get; }
        public InMemoryApplicationSettings Settings { get; }
        public ScanStateManager ScanStateManager { get; }
        public CpuMonitor Cpu { get; }
        public RamMonitor Ram { get; }
        public ICaseWriterFactory Factory { get; }
        public CaseWriter CaseWriter { get; }
        public EngineGatherer Gatherer { get; } = new EngineGatherer();
        public EmailAddressArtifact Artifact { get; }
        public ArtifactEngine Engine { get; }
        public ISourceProblemReporter ProblemReporter { get; }
        public ThreadWorkFarm Farm { get; private set; }

        public void Dispose()
        {
            // The farm stops before the engine and case writer it uses are disposed. The factory
            // is finished last.
            Farm?.Stop();
            Engine.Dispose();
            CaseWriter.Dispose();
            Factory.Finish();
            try
            {
                // Only an IOException is swallowed, leaving the folder behind. Other exceptions
                // propagate.
                Directory.Delete(_tempFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>The classes of other job groups the rig joins, as the host's container holds them.</summary>
    internal sealed class SearchRigParts
    {
        public ICaseWriterFactoryFactory FactoryFactory { get; set; }
        public INestedContainerManager NestedContainerManager { get; set; }
        public IEngineTranslator<ScanPlatformType, Platform> ScanPlatformTranslator { get; set; }
        public ISearchEnvironmentFactory EnvironmentFactory { get; set; }
        public Func<TextSummaryWriter> TextWriter { get; set; }
        public Func<XmlSummaryWriter> XmlWriter { get; set; }
    }

    /// <summary>The caller's hit-found action, handed to CaseWriterFactory through the factory it asks for.</summary>
    internal sealed class GivenActionFactory : IOnArtifactHitFoundActionFactory
    {
        private readonly IOnArtifactHitFoundAction _action;

        public GivenActionFactory(IOnArtifactHitFoundAction action)
        {
            _action = action;
        }

        /// <summary>
        /// The same action instance is returned on every call. The provider and the store are not
        /// used.
        /// </summary>
        public IOnArtifactHitFoundAction Create(IManagerProvider managerProvider, IDataStore dataStore) => _action;
    }
}
