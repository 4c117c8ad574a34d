/*
 * Builds case writers that record search results in a SQLite case database under the scan's output
 * folder, or in memory. Each thread caches its own case and global data stores by database path,
 * while static lists guarded by one lock record every store opened on any thread so Flush and
 * Finish can reach them all. Create settles the case details, using legacy case info when none are
 * given, reuses or opens the stores, and wraps them in a manager provider. It then generates case
 * and scan records once per factory and wires either a full CaseWriter or, with the profiling
 * feature on, a NullCaseWriter. Finish closes and forgets every tracked store and then disposes
 * the temp file manager. LegacyUser, LegacyScan and LegacyCaseModelInfo adapt the legacy case info
 * to the model interfaces, each with freshly generated identifiers.
 */
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Application.Search.Settings;
using Zaldaro.Artifacts.Api.Loader;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Common.Api.CaseWriting;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Impl;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Data.Sqlite.Connection;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments;
using Zaldaro.Engine.Common.Search.Profiling;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.FileHashing;
using Zaldaro.Features;
using Zaldaro.Localization;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Manager.FileSystems;
using Zaldaro.Manager.Helpers;
using Zaldaro.Manager.Syncing;
using Zaldaro.Model.Case;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Disk;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Zaldaro.Analytics;
using IefCaseInfo = Zaldaro.Application.Ief.Case.ICaseInfo;

namespace Zaldaro.Engine.Common.Search
{
	/// <summary>
	/// Holds configuration gathered at construction plus case and scan records produced lazily by
	/// the first Create, and shares both with every writer it creates.
	/// </summary>
	public class CaseWriterFactory : ICaseWriterFactory
	{
		/// <summary>
		/// Feature whose enabled state, read once in the constructor, makes CreateRequestedWriter
		/// return a NullCaseWriter instead of a CaseWriter.
		/// </summary>
		private static readonly Guid FEATURE_PROFILING_NOCASEWRITING = new Guid("{B2F95514-C194-41BD-B010-3E0F684C970C}");

		/// <summary>
		/// Per-thread cache of case stores keyed by database path. A [ThreadStatic] field
		/// initializer runs only on the thread that first initializes the class, so other threads
		/// see null here until Create allocates a dictionary.
		/// </summary>
		[ThreadStatic]
		private static Dictionary<String, IDataStore> _caseConnections = new Dictionary<String, IDataStore>();
		/// <summary>
		/// Per-thread cache of global stores keyed by the same database path as the case stores.
		/// </summary>
		[ThreadStatic]
		private static Dictionary<String, IGlobalDataStore> _globalConnections = new Dictionary<String, IGlobalDataStore>();

		/// <summary>
		/// Guards both shared lists; taken by Create when adding, by IsTracked when checking and by
		/// Flush and Finish when iterating or clearing.
		/// </summary>
		private static readonly Object _connectionLock = new Object();
		/// <summary>
		/// Every case store opened by any thread, so Flush and Finish reach stores held only in
		/// other threads' dictionaries. Membership also tells Create whether a thread's cached
		/// store is still live.
		/// </summary>
		private static readonly List<IDataStore> _allCaseConnections = new List<IDataStore>();
		/// <summary>
		/// Every global store opened by any thread, used the same way as the case store list.
		/// </summary>
		private static readonly List<IGlobalDataStore> _allGlobalConnections = new List<IGlobalDataStore>();

		private readonly IFeatureManager _features;
		private readonly ILogger _logger;
		private readonly IHashDbHelper _hashDbHelper;

		private readonly IEnumerable<IOnArtifactHitFoundActionFactory> _onHitFoundActionFactories;
		private readonly INestedContainerManager _nestedContainerManager;
		private readonly Int32 _preferredNumberOfThreads;

		private readonly CancellationToken _cancellationToken;

		private readonly CategorizeFilesWithHashImporter _categorizeFilesWithHashImporter;
		private readonly IDedupingIdentifierGenerator _dedupingIdentifierGenerator;
		private readonly IefCaseInfo _legacyCaseInfo;
		private readonly DateTime _startTime;

		private readonly ISourceKeyGenerator _sourceKeyGenerator;

		private readonly IVersionHelper _versionHelper;
		private readonly ICaseGenerator _ncfCaseGenerator;
		private readonly IContentHasher _contentHasher;

		/// <summary>
		/// Created once in the constructor from the configured temp folder, shared with every
		/// writer, text extractor provider and root source factory, and disposed only by Finish.
		/// </summary>
		private String _tempFolderPath;
		private ITempFileManager _tempFileManager;

		/// <summary>
		/// Either ":memory:" or the output folder joined with the database name, for example "out"
		/// with the default name gives "out/Case.mfdb" (the separator depends on the platform). It
		/// is also the key for both per-thread caches.
		/// </summary>
		private String _dbFilePath;

		private ICaseAttachmentContentManagerFactory _caseAttachmentContentManagerFactory;
		private ICaseAttachmentManagerFactory _caseAttachmentManagerFactory;
		private ICaseAttachmentManagerConfiguration _attachmentConfiguration;

		/// <summary>
		/// Set by the first Create that finds it null and reused by every later writer and by
		/// Create(SearchInformation).
		/// </summary>
		private ICaseInfo _caseModelInfo;

		private IScan _scan;
		
		private readonly ITypeIdFactory _typeIdFactory;

		/// <summary>
		/// Read once at construction, so later changes to the feature flag do not affect this
		/// factory.
		/// </summary>
		private readonly Boolean _profilingEnabled;

		private readonly INcfRevisionManager _ncfRevisionManager;

		private readonly IEngineTranslator<ScanPlatformType, Platform> _scanPlatformTranslator;

		private readonly IArtifactVersionCacheFactory _artifactVersionCacheFactory;
		private readonly ISourceHelperFactory _sourceHelperFactory;
		private readonly IFragmentSourceHelperFactory _fragmentSourceHelperFactory;
		private readonly IHitConverterFactory _hitConverterFactory;
		private readonly ISharedEngineHitsCollection _sharedHitsCollection;
		private readonly IScanStateManager _scanStateManager;
		private readonly ILogger _errorLogger;
		private readonly IEngineTelemetryManager _telemetry;
		private readonly IWorkerThreadFactory _workerThreadFactory;

		private readonly Boolean _millisecondsProcessingEnabled;

		/// <summary>
		/// Validates the required inputs, derives the database path, and builds the collaborators
		/// shared by every writer; opening stores is left to Create.
		/// </summary>
		public CaseWriterFactory(ILogger logger, IScanDefinition scanDefinition, IApplicationConfiguration configuration, IScanContext context, IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator, IHashDbHelper hashDbHelper, IEnumerable<IOnArtifactHitFoundActionFactory> onHitFoundActionFactories, INestedContainerManager nestedContainerManager, Int32 preferredNumberOfThreads, IScanStateManager scanStateManager, Boolean millisecondsProcessingEnabled, CancellationToken cancellationToken, String databaseName = "Case.mfdb")
		{
			Contract.RequireNotNull(logger, nameof(logger));
			Contract.RequireNotNull(context, nameof(context));
			Contract.RequireNotNull(scanDefinition, nameof(scanDefinition));
			Contract.RequireNotNull(configuration, nameof(configuration));
			// Trimming first makes a whitespace-only folder fail the check as well as a null or
			// empty one.
			Contract.RequireNotNullOrEmpty(context.OutputFolder?.Trim(), nameof(context.OutputFolder)); // OutputFolder is the destination case folder.
			Contract.RequireNotNull(scanDefinition.CaseInfo, nameof(scanDefinition.CaseInfo));
			Contract.RequireNotNull(configuration.LicenseManager, nameof(configuration.LicenseManager));
			Contract.RequireNotNull(configuration.ArtifactVersionCacheFactory, nameof(configuration.ArtifactVersionCacheFactory));
			Contract.RequireNotNull(configuration.SourceHelperFactory, nameof(configuration.SourceHelperFactory));
			Contract.RequireNotNull(configuration.FragmentSourceHelperFactory, nameof(configuration.FragmentSourceHelperFactory));
			Contract.RequireNotNull(configuration.HitConverterFactory, nameof(configuration.HitConverterFactory));
			Contract.RequireNotNull(configuration.SharedHitsCollection, nameof(configuration.SharedHitsCollection));
			Contract.RequireNotNull(onHitFoundActionFactories, nameof(onHitFoundActionFactories));
			Contract.RequireNotNull(nestedContainerManager, nameof(nestedContainerManager));
			Contract.RequireNotNull(scanStateManager, nameof(scanStateManager));
			Contract.RequireNotNull(scanStateManager, nameof(scanStateManager));
			Contract.RequireNotNull(millisecondsProcessingEnabled, nameof(millisecondsProcessingEnabled));

			_legacyCaseInfo = scanDefinition.CaseInfo;
			_startTime = context.StartTime;
			_sourceKeyGenerator = configuration.SourceKeyGenerator;

			_tempFolderPath = configuration.SearchApplicationConfig.TempFolderPath;
			_tempFileManager = new TempFileManager(_tempFolderPath);

			// An output folder of exactly ":memory:" is used directly as the database path instead
			// of being joined with the database name.
			_dbFilePath = IsInMemoryPath(context.OutputFolder) ? context.OutputFolder : Path.Combine(context.OutputFolder, databaseName);
			_features = configuration.FeatureManager;
			// Open runs before the feature flags below are read.
			_features.Open();
			_versionHelper = configuration.VersionHelper;
			_contentHasher = new ContentHasher(configuration.ApplicationLogger);

			var attachmentConfigurationFactory = new AttachmentConfigurationFactory(configuration.FeatureManager);
			_attachmentConfiguration = attachmentConfigurationFactory.Create(context.OutputFolder);
			
			_caseAttachmentManagerFactory = new CaseAttachmentManagerFactory();
			// The attachment-writing feature flag is read here once and fixed for every attachment
			// content manager this factory builds.
			_caseAttachmentContentManagerFactory = new CaseAttachmentContentManagerFactory(_features[AttachmentConfigurationFactory.FEATURE_NOATTACHMENTWRITING].Enabled);

			_profilingEnabled = _features[FEATURE_PROFILING_NOCASEWRITING].Enabled;

			_ncfRevisionManager = new NcfRevisionManager(NcfRevisions.Ief3NcfRevisionArray);
			_ncfCaseGenerator = new NcfCaseGenerator();

			_typeIdFactory = TypeIdFactory.CreateDefaultInstance();

			_logger = logger;
			_hashDbHelper = hashDbHelper;
			_onHitFoundActionFactories = onHitFoundActionFactories;
			_nestedContainerManager = nestedContainerManager;
			_preferredNumberOfThreads = preferredNumberOfThreads;
			_cancellationToken = cancellationToken;
			_categorizeFilesWithHashImporter = new CategorizeFilesWithHashImporter(logger, _hashDbHelper);
			_scanPlatformTranslator = scanPlatformTranslator;
			_scanStateManager = scanStateManager;
			_millisecondsProcessingEnabled = millisecondsProcessingEnabled;
			_artifactVersionCacheFactory = configuration.ArtifactVersionCacheFactory;
			_sourceHelperFactory = configuration.SourceHelperFactory;
			_fragmentSourceHelperFactory = configuration.FragmentSourceHelperFactory;
			_hitConverterFactory = configuration.HitConverterFactory;
			_sharedHitsCollection = configuration.SharedHitsCollection;
			_errorLogger = configuration.ErrorLogger;
			_telemetry = configuration.Telemetry;

			// A single deduping identifier generator and worker thread factory are shared by every
			// writer this instance creates.
			_dedupingIdentifierGenerator = new DedupingIdentifierGenerator();

			_workerThreadFactory = new WorkerThreadFactory();
		}

		/// <summary>
		/// Passes null so the case details are built from the legacy case info.
		/// </summary>
		public ICaseWriter Create()
		{
			return Create((ICaseDetails)null);
		}

		/// <summary>
		/// Returns a new writer each call; stores are shared per thread and path, while case and
		/// scan records are generated only on the first call.
		/// </summary>
		public ICaseWriter Create(ICaseDetails enteredCaseDetails)
		{
			ICaseDetails caseDetails;
			if (enteredCaseDetails == null)
			{
				// Builds case details from the legacy case info: a new case model info, a scan
				// with succeeded status and no end time, and one scan details entry using the
				// examiner name and notes.
				var caseModelInfo = new LegacyCaseModelInfo(_legacyCaseInfo);
				var scan = new LegacyScan(_typeIdFactory.CreateLegacyId<ScanTypeId>(), caseModelInfo, _legacyCaseInfo, _startTime, ScanStatus.ExitCodeSucceeded);
				var scanDetails = new ReadOnlyScanDetails(scan, new LegacyUser(_legacyCaseInfo.ExaminerName), null, _legacyCaseInfo.Notes, 0, 0);

				caseDetails = new CaseDetails(caseModelInfo, _legacyCaseInfo.FullCasePath, _legacyCaseInfo.CrestPath, _legacyCaseInfo.CaseType, new[] { scanDetails });
			}
			else
			{
				caseDetails = enteredCaseDetails;
			}

			// Needed on every thread except the one that ran the static initializers, where the
			// [ThreadStatic] fields start out null.
			if (_caseConnections == null)
			{
				_caseConnections = new Dictionary<String, IDataStore>();
			}
			if (_globalConnections == null)
			{
				_globalConnections = new Dictionary<String, IGlobalDataStore>();
			}

			IDataStore caseDataStore;
			// A cached store is reused only while it is still in the shared list. Once Finish
			// clears that list, a thread's stale entry fails IsTracked and is replaced by a newly
			// opened store.
			if (_caseConnections.ContainsKey(_dbFilePath) && IsTracked(_allCaseConnections, _caseConnections[_dbFilePath]))
			{
				caseDataStore = _caseConnections[_dbFilePath];
			}
			else
			{
				// Runs when a SQLite exception goes unhandled: fails the scan as
				// CaseDbCaseDoesNotExist with a message holding the time, database path and
				// application folder, then reports the exception to telemetry when present.
				Action<SQLiteException> onUnhandledException = (SQLiteException exception) =>
				{
					var message = string.Format(EngineStrings.ScanFailed_Message_CannotFindCase, DateTime.Now.ToString("MM/dd/yy h:mm:ss tt"), _dbFilePath, AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\'));
					_scanStateManager.FailScan(ScanStatus.CaseDbCaseDoesNotExist, message);
					_telemetry?.NotifyException(exception, false);
				};
				var missingConnectionErrorHandler = new MissingConnectionErrorHandler(onUnhandledException, _errorLogger);
				var dataStore = new DataStoreSQLite(_typeIdFactory, _ncfRevisionManager, _dbFilePath, missingConnectionErrorHandler, _millisecondsProcessingEnabled);
				dataStore.SetFrequency(1000);
				caseDataStore = dataStore;

				// Cached for this thread first, then listed under the lock so Flush and Finish on
				// other threads can see it.
				_caseConnections[_dbFilePath] = caseDataStore;

				lock (_connectionLock)
				{
					_allCaseConnections.Add(caseDataStore);
				}
			}

			IGlobalDataStore globalDataStore;
			// Same reuse rule as the case store; both stores open the same database path.
			if (_globalConnections.ContainsKey(_dbFilePath) && IsTracked(_allGlobalConnections, _globalConnections[_dbFilePath]))
			{
				globalDataStore = _globalConnections[_dbFilePath];
			}
			else
			{
				globalDataStore = new GlobalDataStoreSQLite(_dbFilePath);
				_globalConnections[_dbFilePath] = globalDataStore;

				lock (_connectionLock)
				{
					_allGlobalConnections.Add(globalDataStore);
				}
			}

			var filteringService = new FilteringServiceWrapper(_typeIdFactory, _dbFilePath);
			var sourceDataPackageFetcher = new SourceDataPackageFetcher(new EvidenceNumberFactory());
			var sourceFragmentHelper = new SourceFragmentHelper(new FileSystemDataLocalizer(CultureInfo.CurrentCulture));
			var artifactFileHitGenerator = new ArtifactFileHitGenerator();
			var tagSyncingScanHelper = new TagSyncingScanHelper();
			var tagSyncingHelper = new TagSyncingHelper(artifactFileHitGenerator, sourceDataPackageFetcher, sourceFragmentHelper, tagSyncingScanHelper);
			// Combines the case and global stores for search use, with an empty behaviour provider
			// and no dynamic artifact loader.
			var provider = new ManagerProvider(_typeIdFactory, caseDataStore, globalDataStore, DataStoreUsageHint.Search, new ManagerFactory(Manager.Behaviours.ApplicationBehaviourProvider.Empty), (IDynamicArtifactLoader)null, null, tagSyncingHelper, filteringService: filteringService);
			// Runs only once per factory, so case details passed to later Create calls are not
			// used to generate records.
			if (_caseModelInfo == null)
			{
				var productName = IniAndCaseSettings.GetValue("Product");
				var versionInfo = _versionHelper.GetPrintableCurrentVersion();
				var caseInformation = _ncfCaseGenerator.GenerateCaseRecords(caseDetails, provider, _attachmentConfiguration, _startTime, productName, versionInfo);
				_caseModelInfo = caseInformation.CaseInfo;

				// First throws InvalidOperationException if the generated records contain no scan.
				var firstScan = caseInformation.Scans.First();
				_scan = firstScan.Scan;
			}
			var sourcePathProvider = new SourcePathProvider(provider);

			// If we are profiling pretend we are writing to a case, but don't actually write.
			return CreateRequestedWriter(caseDataStore, provider, sourcePathProvider);
		}

		/// <summary>
		/// Flushes global stores, then case stores, opened on every thread. Exceptions are
		/// swallowed so one failing store does not stop the rest.
		/// </summary>
		public void Flush()
		{
			lock (_connectionLock)
			{
				foreach (var connection in _allGlobalConnections)
				{
					try
					{
						connection.Flush();
					}
					catch (Exception)
					{
					}
				}

				foreach (var connection in _allCaseConnections)
				{
					try
					{
						connection.Flush();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Closes and forgets every tracked store, then disposes the temp file manager outside the
		/// lock. Holding the lock throughout keeps Create from listing a new store partway through.
		/// </summary>
		public void Finish()
		{
			lock (_connectionLock)
			{
				foreach (var connection in _allGlobalConnections)
				{
					try
					{
						// Calling close means that when we create SOR we can attach in the WAL mode.
						if (connection != null) connection.Close();
					}
					catch (Exception)
					{
					}
				}
				// Clears the calling thread's dictionary and the shared lists; other threads drop
				// their cached stores in Create once those stores are no longer listed.
				_globalConnections?.Clear();
				_allGlobalConnections.Clear();

				foreach (var connection in _allCaseConnections)
				{
					try
					{
						// Calling close means that when we create SOR we can attach in the WAL mode.
						if (connection != null) connection.Close();
					}
					catch (Exception)
					{
					}
				}
				// Case stores are closed after the global stores and cleared the same way.
				_caseConnections?.Clear();
				_allCaseConnections.Clear();
			}

			DisposeTempFileManager();
		}

		/// <summary>
		/// Affects only later Create calls. Stores are cached by path, so in-memory stores get
		/// their own cache entries apart from any file stores.
		/// </summary>
		public void UseInMemoryDb()
		{
			_dbFilePath = ":memory:";
		}

		/// <summary>
		/// The plain Create call sets the case and scan records, which are then copied into the
		/// search information.
		/// </summary>
		public ICaseWriter Create(SearchInformation searchInfo)
		{
			var caseWriter = Create();
			searchInfo.CaseInfo = _caseModelInfo;
			searchInfo.Scan = _scan;
			return caseWriter;
		}

		/// <summary>
		/// Exact, case-sensitive comparison; a null path returns false.
		/// </summary>
		private static Boolean IsInMemoryPath(String outputFolderPath) => ":memory:".Equals(outputFolderPath);

		/// <summary>
		/// Locked because other threads may add to or clear the list during the check.
		/// </summary>
		private static Boolean IsTracked<T>(List<T> connections, T connection)
		{
			lock (_connectionLock)
			{
				return connections.Contains(connection);
			}
		}

		/// <summary>
		/// Builds fresh per-writer collaborators around the shared fields; with profiling on, none
		/// of them are built.
		/// </summary>
		private ICaseWriter CreateRequestedWriter(IDataStore caseDataStore, IManagerProvider managerProvider, ISourcePathProvider sourcePathProvider)
		{
			if (_profilingEnabled)
			{
				// Need to pretend like we have a case writer so we can run the search engine.
				return new NullCaseWriter(_typeIdFactory, caseDataStore, managerProvider, _caseModelInfo, _scan);
			}

			var accessibilityWriterFactory = new AccessibilityWriterFactory(managerProvider);
			IAccessibilityWriter accessibilityWriter = accessibilityWriterFactory.Create();
			var sourceNameSanitizers = new ISourceNameSanitizer[] { new WhitespaceToHexSanitizer() };
			var sourceHelper = _sourceHelperFactory.Create(managerProvider);
			var fragmentSourceHelper = _fragmentSourceHelperFactory.Create(sourceHelper, _sourceKeyGenerator);
			var artifactVersionCache = _artifactVersionCacheFactory.Create(caseDataStore, managerProvider);
			// The hit converter uses the case store's date formatter, the same one passed to the
			// CaseWriter and the source attribute converter.
			var hitConverter = _hitConverterFactory.Create(artifactVersionCache, fragmentSourceHelper, caseDataStore.DateTimeFormatter);

			var caseAttachmentManager = _caseAttachmentManagerFactory.Create(caseDataStore, _caseModelInfo, _attachmentConfiguration);

			var textExtractorProviderFactory = new TextExtractorProviderFactory(_tempFileManager);

			var onHitFoundActionsController = CreateOnHitFoundActionsController(managerProvider, caseDataStore, caseAttachmentManager);

			var sourceTypeHelper = new SourceTypeHelper();

			var rootSourceLocationFactory = new RootSourceLocationFactory(sourceTypeHelper);

			var locationToSourceConverter = new LocationToSourceConverter(sourcePathProvider, caseDataStore, managerProvider);

			var rootSourceHelper = new RootSourceHelper();
			// The four root source type factories share one RootSourceHelper, and two of them also
			// share the locationToSourceConverter built above.
			IRootSourceTypeFactory[] rootSourceTypeFactories = new IRootSourceTypeFactory[]
			{
				new ContainerImageRootSourceFactory(managerProvider, _scanPlatformTranslator, locationToSourceConverter, rootSourceHelper),
				new NetworkLocationRootSourceFactory(managerProvider, _scanPlatformTranslator, _caseModelInfo, _scan, _nestedContainerManager, rootSourceHelper, _tempFileManager),
				new PhysicalDriveRootSourceFactory(managerProvider, _scanPlatformTranslator, locationToSourceConverter, _nestedContainerManager, rootSourceHelper, _tempFileManager),
				new DefaultRootSourceFactory(managerProvider, _scanPlatformTranslator)
			};
			var rootSourceFactory = new RootSourceFactory(rootSourceTypeFactories, rootSourceHelper);

			var defaultSourcePathSanitizer = new DefaultSourcePathSanitizer(sourcePathProvider, _sourceKeyGenerator);

			var discUtilsSourceConverter = new DiscUtilsSourceAttributeConverter(caseDataStore.DateTimeFormatter);

			return new CaseWriter(_logger, caseDataStore, managerProvider, _caseModelInfo, _scan, _attachmentConfiguration, caseAttachmentManager, _caseAttachmentContentManagerFactory, sourcePathProvider, _features, _tempFileManager, accessibilityWriter, sourceNameSanitizers, _categorizeFilesWithHashImporter, hitConverter, _sharedHitsCollection, _contentHasher, onHitFoundActionsController, textExtractorProviderFactory, _preferredNumberOfThreads, rootSourceLocationFactory, rootSourceFactory, locationToSourceConverter, _scanStateManager, defaultSourcePathSanitizer, fragmentSourceHelper, _telemetry, discUtilsSourceConverter, _dedupingIdentifierGenerator, artifactVersionCache, _workerThreadFactory, _sourceKeyGenerator, caseDataStore.DateTimeFormatter);
		}

		/// <summary>
		/// Each registered action factory produces an action bound to this provider and store.
		/// ToList runs the Select once here, so every factory's Create is called before the
		/// controller receives the list.
		/// </summary>
		private IOnHitFoundActionsController CreateOnHitFoundActionsController(IManagerProvider managerProvider, IDataStore caseDataStore, ICaseAttachmentManager caseAttachmentManager)
		{
			var onArtifactHitFoundActions = _onHitFoundActionFactories.Select(f => f.Create(managerProvider, caseDataStore));

			var shimHitFragmentFactory = new ShimCategorizedHitFragmentFactory(caseAttachmentManager);
			var onHitFoundActionsControllerFactory = new CaseArtifactWriterOnHitFoundActionsControllerFactory(shimHitFragmentFactory);

			return onHitFoundActionsControllerFactory.Create(onArtifactHitFoundActions.ToList(), _cancellationToken);
		}

		/// <summary>
		/// Failures are logged at debug level and not rethrown, so Finish still completes.
		/// </summary>
		private void DisposeTempFileManager()
		{
			try
			{
				_tempFileManager?.Dispose();
			}
			catch(Exception e)
			{
				Logger.Debug("Failed to dispose temp file manager", e);
			}
		}
	}

	/// <summary>
	/// Gets new random user and user-info identifiers on each construction. Equals compares
	/// references, so two instances with the same examiner name are unequal.
	/// </summary>
	public class LegacyUser : IUserInfo
	{
		public LegacyUser(String examinerName)
		{
			Name = examinerName;
			UserInfoId = Guid.NewGuid();
			UserId = Guid.NewGuid();
		}

		#region IUserInfo Members

		public Guid UserInfoId { get; }

		public Guid UserId { get; }

		public String Name { get; }

		#endregion IUserInfo Members

		public Boolean Equals(IUserInfo other)
		{
			return this == other;
		}
	}

	/// <summary>
	/// Scan record built from legacy case info. End is always null, ProductConfigId and ScannedBy
	/// are random per instance, and Name is the case folder name.
	/// </summary>
	public class LegacyScan : IScan
	{
		private readonly ICaseInfo _caseInfo;
		private readonly IefCaseInfo _legacyCaseInfo;
		private readonly ScanTypeId _scanId;
		private readonly Guid _productConfigId;
		private readonly DateTime _start;
		private readonly DateTime? _end;
		private readonly ScanStatus _status;

		public LegacyScan(ScanTypeId scanId, ICaseInfo caseInfo, IefCaseInfo legacyCaseInfo, DateTime startTime, ScanStatus scanStatus)
		{
			_caseInfo = caseInfo;
			_legacyCaseInfo = legacyCaseInfo;
			_scanId = scanId;
			_productConfigId = Guid.NewGuid();
			_start = startTime;
			_status = scanStatus;
			_end = null;
			ScannedBy = Guid.NewGuid();
		}

		#region IScan Members

		public ScanTypeId ScanId => _scanId;

		public Guid CaseInfoId => _caseInfo.CaseInfoId;

		public Guid ProductConfigId => _productConfigId;

		public DateTime Start => _start;

		public DateTime? End => _end;

		public ScanStatus Status => _status;

		public String Name => _legacyCaseInfo.CaseFolderName;

		public Guid ScannedBy { get; }


		#endregion IScan Members

		/// <summary>
		/// Two scans are equal when their scan identifiers are equal, whatever their other values.
		/// </summary>
		public bool Equals(IScan other)
		{
			return _scanId == other.ScanId;
		}
	}

	/// <summary>
	/// Case record built from legacy case info with a new CaseInfoId and a UTC creation time per
	/// instance, never marked deleted. Number and Name are read live from the legacy info.
	/// </summary>
	public class LegacyCaseModelInfo : ICaseInfo
	{
		private readonly IefCaseInfo _legacyCaseInfo;
		private readonly Guid _caseInfoId;
		private readonly DateTime _createdOn;
		private readonly Guid _createdBy;
		private readonly DateTime? _deletedOn;
		private readonly Guid? _deletedBy;
		private readonly Boolean _isDeleted;

		public LegacyCaseModelInfo(IefCaseInfo legacyCaseInfo)
		{
			_legacyCaseInfo = legacyCaseInfo;

			_caseInfoId = Guid.NewGuid();
			_createdOn = DateTime.UtcNow;
			_deletedOn = null;
			_isDeleted = false;
			_deletedBy = null;
			_createdBy = Guid.NewGuid();
		}

		#region ICaseInfo Members

		public Guid CaseInfoId => _caseInfoId;

		public String Number => _legacyCaseInfo.CaseNumber;

		public String Name => _legacyCaseInfo.CaseFolderName;

		public DateTime CreatedOn => _createdOn;

		public Guid CreatedBy => _createdBy;

		public DateTime? DeletedOn => _deletedOn;

		public Guid? DeletedBy => _deletedBy;

		public Boolean IsDeleted => _isDeleted;

		#endregion ICaseInfo Members

		/// <summary>
		/// Compares only CaseInfoId, so two wrappers around the same legacy case info are unequal.
		/// </summary>
		public bool Equals(ICaseInfo other)
		{
			return _caseInfoId == other.CaseInfoId;
		}
	}
}
