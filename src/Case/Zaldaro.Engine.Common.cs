/*
 * Declares the contracts a scan engine is wired from: interfaces, enums and one delegate spread
 * over namespaces for case summaries, source decryption, hash lists, IPC, jobs, resource
 * monitoring, worker threads, pre- and post-processing, scan state and case writing. The types are
 * linked only by the types they reference. IApplicationConfiguration gathers summary writers, the
 * source decryption manager, IPC manager, loggers and factories. ICaseWriterFactoryFactory builds
 * an ICaseWriterFactory from that configuration and an IScanStateManager, and the factory creates
 * ICaseWriter objects that expose an ICaseArtifactWriter. IThreadWorkFarm holds an ICaseWriter and
 * queues IWorkItem objects, whose DoWork takes the same inputs as IWorkItemParser.Parse.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Case
{
	using global::Zaldaro.Axiom.Model.Case.Api.Scan;
	using global::Zaldaro.Manager;
	using global::Zaldaro.Volatility.Models;

	/// <summary>
	/// Each summary kind can be written to a file path or to an open Stream. The plain and pre-scan
	/// forms also take the scan manager and scan, while the post-scan forms need only the summary.
	/// </summary>
	public interface ICaseSummaryWriter
	{
		void WriteSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, string outputPath);

		void WriteSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, Stream outStream);

		void WritePreScanSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, string outputPath);

		void WritePreScanSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, Stream outStream);

		void WritePostScanSummary(ICaseSummary summary, Stream outStream);

		void WritePostScanSummary(ICaseSummary summary, string outputPath);
	}

	/// <summary>
	/// Both counts are ulong, so neither can be negative.
	/// </summary>
	public interface IScanSourceInformation
	{
		ulong SourceCount { get; }

		ulong SourceAttributeCount { get; }
	}

	/// <summary>
	/// SearchTypes is a mutable IList, so a holder can add or remove entries, whereas
	/// AllMemoryProfiles is read-only.
	/// </summary>
	public interface ISearchDefinitionSummary
	{
		string Source { get; }

		string EvidenceNumber { get; }

		string KeychainPath { get; }

		IList<string> SearchTypes { get; }

		IMemoryProfile SelectedMemoryProfile { get; }

		IReadOnlyCollection<IMemoryProfile> AllMemoryProfiles { get; }
	}
}

namespace Zaldaro.Engine.Common.Controller
{
	using global::Zaldaro.Engine.Common.SearchDefinitions;
	using global::Zaldaro.Io.Encryption.Api;
	using global::Zaldaro.Io.Encryption.Api.Statistics;

	/// <summary>
	/// InProgress is the first member and so has the value 0, which means a default or
	/// uninitialized DecryptionStatus reads as InProgress rather than an outcome. Passed, Failed
	/// and Canceled are 1 to 3.
	/// </summary>
	public enum DecryptionStatus
	{
		InProgress,
		Passed,
		Failed,
		Canceled
	}

	/// <summary>
	/// ColumnTypesToNames is a plain Dictionary, so any holder of the model can change that mapping
	/// in place. DateColumnNamesToDateFormats is exposed read-only.
	/// </summary>
	public interface IAppFinderMappingModel
	{
		Dictionary<string, string> ColumnTypesToNames { get; }

		IReadOnlyDictionary<string, string> DateColumnNamesToDateFormats { get; }
	}

	/// <summary>
	/// Progress can be read from the Percentage property at any time or followed through the
	/// ProgressChanged event. Started and Stopped are raised with their own argument types.
	/// </summary>
	public interface IDecryptDeviceController
	{
		event EventHandler<EventArgs> Started;

		event EventHandler<DecryptDeviceStoppedEventArgs> Stopped;

		event EventHandler<DecryptDeviceProgressChangedEventArgs> ProgressChanged;

		IReadOnlyCollection<IEncryptionTypeInfo> SupportedEncryptionTypes { get; }

		ISearchDefinition EncryptedSearchDefinition { get; }

		double Percentage { get; }

		/// <summary>
		/// The returned task yields IAttackResults. The encrypted definition passed in has the same
		/// type as the EncryptedSearchDefinition property.
		/// </summary>
		Task<IAttackResults> DecryptDevice(ISearchDefinition encryptedSearchDefinition, string decryptedImagePath, CancellationToken cancellationToken);
	}

	/// <summary>
	/// Progress is the only member, so progress reaches consumers only through subscription to this
	/// event.
	/// </summary>
	public interface IProgressReporter
	{
		event EventHandler<ProgressEventArgs> Progress;
	}

	/// <summary>
	/// StartIndeterminate is 0, so a default ProgressStatus reads as an indeterminate start. End is
	/// the last value, 3.
	/// </summary>
	public enum ProgressStatus
	{
		StartIndeterminate,
		StartKnown,
		Progressing,
		End
	}
}

namespace Zaldaro.Engine.Common.Decryption
{
	using global::Zaldaro.Analytics;
	using global::Zaldaro.Common.Interfaces;
	using global::Zaldaro.Engine.Common.ScanState;
	using global::Zaldaro.Engine.Common.Search;
	using global::Zaldaro.Engine.Common.SearchDefinitions;
	using global::Zaldaro.Io.Encryption.Api;

	/// <summary>
	/// RunDecryption accepts any enumerable of definitions plus an output folder and returns a
	/// read-only collection of definitions. Its return type carries no error data; the two events
	/// carry the location-failure and setup-failure argument types.
	/// </summary>
	public interface IDecryptionManager
	{
		event EventHandler<SearchLocationFailedEventArgs> DecryptionError;

		event EventHandler<SearchSetupFailedEventArgs> CaseCannotBeReachedError;

		Task<IReadOnlyCollection<ISearchDefinition>> RunDecryption(IEnumerable<ISearchDefinition> searchDefinitions, string outputFolderPath, CancellationToken cancellationToken);
	}

	/// <summary>
	/// Decrypt takes the same parameters as ISourceDecryptor.Decrypt, with outputFolderPath where
	/// the decryptor has caseFolderPath, and returns the same result type. A manager can therefore
	/// pass a request on to a decryptor added through Register.
	/// </summary>
	public interface ISourceDecryptionManager
	{
		void Register(ISourceDecryptor decryptor);

		/// <summary>
		/// The token parameter is spelled cancellationtoken in lower case here but
		/// cancellationToken on ISourceDecryptor. This matters to callers that use named arguments.
		/// </summary>
		Task<ISourceDecryptionResult> Decrypt(ISearchDefinition encryptedDefinition, CancellationToken cancellationtoken, IImageSearchDefinitionFactory searchDefinitionFactory, string outputFolderPath, string tempFolderPath, IEngineTelemetryManager telemetry);
	}

	/// <summary>
	/// The summary of the decrypted image comes with a collection of definitions, so one encrypted
	/// input can yield zero or more search definitions.
	/// </summary>
	public interface ISourceDecryptionResult
	{
		IDecryptedImageSummary Summary { get; }

		IReadOnlyCollection<ISearchDefinition> SearchDefinitions { get; }
	}

	public interface ISourceDecryptor
	{
		/// <summary>
		/// Uses the same IEncryptionTypeInfo type as
		/// IDecryptDeviceController.SupportedEncryptionTypes, so the two lists hold comparable
		/// elements.
		/// </summary>
		IReadOnlyCollection<IEncryptionTypeInfo> SupportedEncryptionTypes { get; }

		Task<ISourceDecryptionResult> Decrypt(ISearchDefinition encryptedDefinition, CancellationToken cancellationToken, IImageSearchDefinitionFactory searchDefinitionFactory, string caseFolderPath, string tempFolderPath, IEngineTelemetryManager telemetry);
	}
}

namespace Zaldaro.Engine.Common.Hashing
{
	using System;
	using global::Zaldaro.ApplicationSettings;
	using global::Zaldaro.Artifacts.Api.Engine.Options;
	using global::Zaldaro.FileHashing;
	using global::Zaldaro.Image.Categorization.Manager;
	using global::Zaldaro.Utilities.Monads;

	/// <summary>
	/// Each of the five handler methods has the (object sender, TEventArgs e) shape, so it can be
	/// attached directly to an event of that argument type. Known-good and categorize files each
	/// have an added and a deleted handler, and media hash files have only a deleted handler.
	/// </summary>
	public interface IHashManagerProvider
	{
		IHashFileManager KnownGoodHashManager { get; }


		IHashFileManager CategorizeFileManager { get; }

		IHashDbHelper HashDbHelper { get; }

		void KnownGoodFileAdded(object sender, FileAddedEventArgs e);

		void CategorizeFilesFileAdded(object sender, FileAddedEventArgs e);

		void KnownGoodFileDeleted(object sender, FileDeletedEventArgs e);

		void CategorizeFilesFileDeleted(object sender, FileDeletedEventArgs e);

		void MediaHashSetFileDeleted(object sender, MediaHashFileDeletedEventArgs e);
	}

	/// <summary>
	/// GetHashListDbPath returns an IOptional&lt;string&gt; and OpenHashListDbManager accepts one,
	/// so the path result can be passed straight in. Both results are optional, so callers must
	/// handle an absent path and an absent manager.
	/// </summary>
	public interface IHashListDbManagerOpener
	{
		IOptional<IHashListDbManager> OpenHashListDbManager(IOptional<string> hashListDbPath);

		IOptional<string> GetHashListDbPath(IApplicationSettings applicationSettings, IReadOnlyOptionsManager optionsManager, IHashDbHelper hashDbHelper);
	}
}

namespace Zaldaro.Engine.Common.IPC
{
	using global::Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

	/// <summary>
	/// Host start and stop and search updates are asynchronous, while RegisterHeartBeat is
	/// synchronous. Both updates and heartbeats are keyed by the case Guid and a ScanTypeId.
	/// </summary>
	public interface IIpcManager
	{
		Task StartHost();

		Task StopHost();

		/// <summary>
		/// percentage is nullable, so an update can be sent as text alone with no percentage value.
		/// </summary>
		Task SendSearchUpdateMessage(Guid caseId, ScanTypeId scanId, string searchUpdateMessage, double? percentage);

		void RegisterHeartBeat(Guid caseId, ScanTypeId scanId);
	}
}

namespace Zaldaro.Engine.Common.Jobs
{
	using global::Zaldaro.Engine.Common.SearchDefinitions;
	using global::Zaldaro.Jobs;
	using global::Zaldaro.Model.Case;
	using global::Zaldaro.Model.Case.Jobs;
	using global::Zaldaro.Model.JobKeys;
	using System.Collections.Generic;
	using System.IO;

	public interface IPreprocessingJobWrapper
	{
		/// <summary>
		/// The Factory is the only shared member. The derived wrappers add argument building and a
		/// CanRun check for either a search definition or a scan definition.
		/// </summary>
		IJobFactory Factory { get; }
	}

	public interface IJobQueueManager
	{
		/// <summary>
		/// EnqueueJob returns nothing and is synchronous. StartJobs then takes only a job type key,
		/// while StartJob takes the full case path, user and parameters. GetJobResult is looked up
		/// by job type and case path.
		/// </summary>
		void EnqueueJob(IJobTypeKey jobTypeKey, string casePath, IUserInfo user, IJobParameters jobParameters);

		Task StartJobs(IJobTypeKey jobTypeKey);

		Task StartJob(IJobTypeKey jobTypeKey, string casePath, IUserInfo user, IJobParameters jobParameters);

		JobActionStatus GetJobResult(IJobTypeKey jobTypeKey, string casePath);
	}

	public interface ISearchDefinitionJobWrapper : IPreprocessingJobWrapper
	{
		IJobParameters GetAdditionalArguments(ISearchDefinition searchDefinition);

		/// <summary>
		/// CanRun takes a ScanStage, so the same wrapper can be asked separately about PreScan and
		/// PreSearch. This matches the IPreProcessingEngine overload that takes search definitions
		/// and a stage.
		/// </summary>
		bool CanRun(ISearchDefinition searchDefinition, ScanStage scanStage);
	}

	[SuppressMessage("ReSharper", "UnusedMember.Global")]
	public interface IScanDefinitionPreProcessingJobWrapper : IPreprocessingJobWrapper
	{
		IJobParameters GetAdditionalArguments(IScanDefinition scanDefinition);

		bool CanRun(IScanDefinition scanDefinition);
	}

	/// <summary>
	/// PreScan is 0 and therefore the default ScanStage.
	/// </summary>
	public enum ScanStage
	{
		PreScan,
		PreSearch
	}

	public interface IJobQueueStatusHandler
	{
		event EventHandler RunningJobsChanged;

		/// <summary>
		/// RunningJobs has a public setter next to the RunningJobsChanged event. Report receives a
		/// status report along with the job id and job type key it concerns.
		/// </summary>
		bool RunningJobs { get; set; }

		void Report(IJobStatusReport report, IJobId jobId, IJobTypeKey jobTypeKey);
	}
}

namespace Zaldaro.Engine.Common.Monitors
{
	using global::Zaldaro.Data;
	using global::Zaldaro.Logging;
	using global::Zaldaro.ApplicationSettings;

	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// Inherits IDisposable. Start and Stop control measuring, and MeasureUsageTask exposes that
	/// measuring work as a Task that can be awaited or inspected.
	/// </summary>
	public interface IResourceMonitor : IDisposable
	{
		Task MeasureUsageTask { get; }

		/// <summary>
		/// Results are pushed into the caller's valueWriter as string and object pairs rather than
		/// returned, so the caller decides how they are stored or formatted.
		/// </summary>
		void Report(Action<string, object> valueWriter);

		void Start();

		void Stop();
	}
}

namespace Zaldaro.Engine.Common.Multithreading
{
	using global::Zaldaro.Application.Search.SearchDefinitions;
	using global::Zaldaro.Axiom.Api.Translators;
	using global::Zaldaro.Axiom.Model.Case.Api.Sources;
	using global::Zaldaro.Engine.ArtifactProcessing;
	using global::Zaldaro.Engine.Common.Search;
	using global::Zaldaro.Engine.Profiling;
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Threading;

	/// <summary>
	/// Each member has the same name and signature as a member of
	/// System.Collections.Generic.Queue&lt;T&gt;, so a thin wrapper over Queue&lt;T&gt; can satisfy
	/// it by forwarding calls.
	/// </summary>
	public interface IItemQueue<T>
	{
		int Count { get; }

		void Clear();

		void CopyTo(T[] array, int arrayIndex);

		void Enqueue(T item);

		T Dequeue();

		T Peek();

		bool Contains(T item);

		T[] ToArray();

		void TrimExcess();
	}

	/// <summary>
	/// Extends IDisposable and exposes the shared ICaseWriter, the worker count and a FarmOffline
	/// event. DidAllWorkersExit takes a flag saying whether the search was cancelled.
	/// </summary>
	public interface IThreadWorkFarm : IDisposable
	{
		event EventHandler FarmOffline;

		int NumberOfWorkers { get; }

		ICaseWriter CaseWriter { get; }

		/// <summary>
		/// A ConcurrentQueue lets several threads enqueue and dequeue at the same time without
		/// extra locking.
		/// </summary>
		ConcurrentQueue<ReturnQueueWorkItem> ReturnQueue { get; }

		void WaitForWorkerThreads();

		void Stop();

		/// <summary>
		/// AddWork and AddWorkNonBlocking take the same IWorkItem. Peek returns an item without a
		/// key or index, so it exposes only the next queued item.
		/// </summary>
		void AddWork(IWorkItem item);

		void AddWorkNonBlocking(IWorkItem item);

		IWorkItem Peek();

		bool DidAllWorkersExit(bool searchCancelled);
	}

	/// <summary>
	/// Each member matches one on System.Threading.Thread. ThreadState here resolves to
	/// System.Threading.ThreadState through the using, so a wrapper can forward each call to a real
	/// thread.
	/// </summary>
	public interface IThreadWrapper
	{
		bool IsAlive { get; }

		ThreadState ThreadState { get; }

		void Abort();

		void Start();

		/// <summary>
		/// As with Thread.Join, both overloads return a bool that is false when the timeout elapses
		/// before the thread ends.
		/// </summary>
		bool Join(TimeSpan timeout);

		bool Join(int timeoutMilliseconds);
	}

	/// <summary>
	/// The item carries its own SearchInfo. DoWork receives everything else: engine, worker
	/// information, metrics, translator, pause trigger and a callback for updating the status
	/// description.
	/// </summary>
	public interface IWorkItem
	{
		event NewItemStartedEventHandler NewItemStarted;

		SearchInformation SearchInfo { get; }

		string Description { get; }

		/// <summary>
		/// A ManualResetEvent stays signaled after Set until Reset is called. While it is reset,
		/// WaitOne on it blocks.
		/// </summary>
		void DoWork(IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPerformanceMetrics performanceMetrics, IPlatformTranslator platformTranslator, ManualResetEvent pauseTrigger, Action<string> updateSearchStatusDescription);
	}

	/// <summary>
	/// Takes no parameters, so subscribers receive neither a sender nor event arguments, unlike the
	/// EventHandler pattern used elsewhere.
	/// </summary>
	public delegate void NewItemStartedEventHandler();

	public interface IWorkerThread
	{
		int ThreadId { get; }

		ISource CurrentSource { get; }

		IWorkerInformation WorkerInformation { get; }

		string CurrentWorkItemDescription { get; }

		/// <summary>
		/// Fully qualified as System.Threading.Thread, so the member gives direct access to the
		/// underlying thread beside the wrapped information.
		/// </summary>
		System.Threading.Thread NativeThread { get; }
	}

	public interface IWorkerThreadFactory
	{
		/// <summary>
		/// Returns an IThreadWrapper that has its own Start method, so creating a thread and
		/// starting it are separate steps.
		/// </summary>
		IThreadWrapper CreateThreadWrapper(Action work, string name);
	}
}

namespace Zaldaro.Engine.Common.Multithreading.WorkItemParser
{
	using global::Zaldaro.Application.Search.SearchDefinitions;
	using global::Zaldaro.Axiom.Api.Translators;
	using global::Zaldaro.Engine.ArtifactProcessing;
	using global::Zaldaro.Engine.Profiling;
	using System;
	using System.Threading;

	public interface IWorkItemParser
	{
		/// <summary>
		/// Takes the same inputs as IWorkItem.DoWork, with SearchInfo passed explicitly and
		/// pauseTrigger placed before performanceMetrics. A caller forwarding from DoWork must
		/// reorder its arguments.
		/// </summary>
		void Parse(SearchInformation searchInfo, IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPlatformTranslator platformTranslator, ManualResetEvent pauseTrigger, IPerformanceMetrics performanceMetrics, Action<string> updateDescription);
	}
}

namespace Zaldaro.Engine.Common.PostProcessing
{
	using global::Zaldaro.Axiom.Platform.Api;
	using global::Zaldaro.Engine.Artifacts.Options;
	using global::Zaldaro.Engine.Common.SearchDefinitions;
	using global::Zaldaro.Jobs;
	using global::Zaldaro.Model.Case;
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;

	public interface IPostProcessingHelper
	{
		/// <summary>
		/// The Try methods return bool and hand results back through out parameters.
		/// TryGetArtifactsForSearchDefinition is the exception: it is asynchronous, returns a
		/// collection and has no bool or out parameter.
		/// </summary>
		bool TryGetPreviousSearchDefinitionsForEvidence(Guid sourceEvidenceId, out ICollection<ISearchDefinition> searchDefinitions);

		Task<IReadOnlyCollection<string>> TryGetArtifactsForSearchDefinition(string searchDefinitionId, Platform platform, IEnumerable<string> defaultArtifacts);

		Task<IEnumerable<ISourceEvidence>> GetSourceEvidencesForCase(bool includingCarvedEvidences);

		/// <summary>
		/// Reports two things: whether the lookup succeeded, as the return value, and in isCarved
		/// whether the evidence is carved.
		/// </summary>
		bool TryCheckSourceEvidenceIsAlreadyCarved(string sourceEvidenceId, out bool isCarved);

		bool CheckFailedCarvingScans(Guid sourceEvidenceId);

		Task ImbueScanDefWithPreviousSettings(ScanDefinition scanDefinition, Guid sourceEvidenceId, IOptionsManager optionsManager);

		/// <summary>
		/// Adds artifactFilter, a predicate over a string and a Platform. This overload can
		/// therefore narrow what is copied into the scan definition.
		/// </summary>
		Task ImbueScanDefWithPreviousSettings(ScanDefinition scanDefinition, Guid sourceEvidenceId, IOptionsManager optionsManager, Func<string, Platform, bool> artifactFilter);

		/// <summary>
		/// jobTypeKey is a Guid here, not the IJobTypeKey type used by the job queue interfaces.
		/// </summary>
		Task<IEnumerable<ISerializedJobArgs>> GetClassifiersByJobType(Guid jobTypeKey, string searchDefinitionId);

		Task<IEnumerable<string>> GetCPSArgsFromSearchDefId(string searchDefinitionId);
	}
}

namespace Zaldaro.Engine.Common.PreProcessing
{
	using global::Zaldaro.Engine.Common.Jobs;
	using global::Zaldaro.Engine.Common.SearchDefinitions;
	using global::Zaldaro.Model.Case.Jobs;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;

	public interface IPreProcessingEngine
	{
		/// <summary>
		/// One overload takes a whole scan definition and a cancellation token. The other takes
		/// search definitions and a ScanStage and has no token.
		/// </summary>
		Task<IEnumerable<IPreProcessingResult>> RunPreProcessing(IScanDefinition scanDefinition, CancellationToken cancellationToken);

		Task<IEnumerable<IPreProcessingResult>> RunPreProcessing(ICollection<ISearchDefinition> searchDefinitions, ScanStage scanStage);
	}
}

namespace Zaldaro.Engine.Common.ScanState
{
	using global::Zaldaro.Axiom.Model.Case.Api.Scan;
	using global::Zaldaro.Licensing.Interfaces;
	using global::Zaldaro.Threading.Tasks;
	using System;
	using System.Collections.Generic;
	using System.Threading;

	/// <summary>
	/// Exposes five events, the scan status and the primary CancellationTokenSource. Other token
	/// sources can be registered as either the BCL type or the ICancellationTokenSource type.
	/// </summary>
	public interface IScanStateManager
	{
		event EventHandler ScanCancelled;

		event EventHandler<ScanFailedEventArgs> ScanFailed;

		event EventHandler<SearchLocationFinishedEventArgs> SearchLocationFinished;

		event EventHandler<SearchLocationFailedEventArgs> SearchLocationFailed;

		event EventHandler ScanHasErrors;

		/// <summary>
		/// The CancellationTokenSource itself is exposed, not just its token, so any holder can
		/// call Cancel as well as observe it.
		/// </summary>
		CancellationTokenSource PrimaryCancelTokenSource { get; }

		ScanStatus ScanStatus { get; }

		void OnFinishSearchLocation(global::Zaldaro.Application.Search.Locations.ILocationInfo locationInfo);

		void FailSearchLocation(Exception exception, global::Zaldaro.Application.Search.Locations.ILocationInfo locationInfo);

		void CancelScan();
		void SetScanOutcomeToCompletedWithErrors();

		/// <summary>
		/// The overloads differ only in whether a reason string accompanies the failure status.
		/// </summary>
		void FailScan(ScanStatus scanFailState, string reason);

		void FailScan(ScanStatus scanFailState);

		void RegisterCancelTokenSource(CancellationTokenSource cancelTokenSource);

		void RegisterCancelTokenSource(ICancellationTokenSource cancelTokenSource);

		void ThrowIfCancelled();
	}

	public interface IScanStateLicenseMonitor
	{
		void StartMonitoring();

		void StopMonitoring();

		/// <summary>
		/// Answers per IFeature with a bool. The name ties the answer to the StartMonitoring call.
		/// </summary>
		bool HadFeatureWhenStartMonitoring(IFeature feature);
	}
}

namespace Zaldaro.Engine.Common.Search
{
    using global::Zaldaro.Analytics;
    using global::Zaldaro.ApplicationSettings;
    using global::Zaldaro.Artifacts.Api;
    using global::Zaldaro.Artifacts.Api.Engine;
    using global::Zaldaro.Artifacts.Api.Metadata.Ids;
    using global::Zaldaro.Axiom.Api.Translators;
    using global::Zaldaro.Axiom.Common.Api.CaseWriting;
    using global::Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
    using global::Zaldaro.Axiom.Common.Api.Sources;
    using global::Zaldaro.Axiom.Common.Keywords;
    using global::Zaldaro.Axiom.Platform.Api;
    using global::Zaldaro.Axiom.Model.Case.Api.Scan;
    using global::Zaldaro.Axiom.Model.Case.Api.Sources;
    using global::Zaldaro.Controls.Api;
    using global::Zaldaro.Data;
    using global::Zaldaro.Engine.ArtifactProcessing;
    using global::Zaldaro.Engine.Artifacts.Options;
    using global::Zaldaro.Engine.Common.Case;
    using global::Zaldaro.Engine.Common.Decryption;
    using global::Zaldaro.Engine.Common.IPC;
    using global::Zaldaro.Engine.Common.ScanState;
    using global::Zaldaro.Engine.Common.Search.Acquisition;
    using global::Zaldaro.Engine.Common.Search.Artifacts;
    using global::Zaldaro.Engine.Common.Search.Artifacts.HitActions;
    using global::Zaldaro.Engine.Common.Search.Hunter;
    using global::Zaldaro.Engine.Common.Search.Sources;
    using global::Zaldaro.Engine.Common.SearchDefinitions;
    using global::Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
    using global::Zaldaro.Engine.Common.Utilities;
    using global::Zaldaro.Engine.Daf.Utilities;
    using global::Zaldaro.Features;
    using global::Zaldaro.FileHashing;
    using global::Zaldaro.Io.Encryption.Api;
    using global::Zaldaro.Licensing.Interfaces;
    using global::Zaldaro.Logging;
    using global::Zaldaro.Manager;
    using global::Zaldaro.Manager.Attachments;
    using global::Zaldaro.Model.Case;
    using global::Zaldaro.Model.Case.CaseTypes;
    using global::Zaldaro.Model.Case.Keywords;
    using global::Zaldaro.Utilities;
    using global::Zaldaro.Utilities.Monads;
    using DiscUtils;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using SearchInformation = global::Zaldaro.Application.Search.SearchDefinitions.SearchInformation;

    /// <summary>
    /// Success is 0, so a default or uninitialized AcquireSuccessMessage reads as Success. The two
    /// failure values are 1 and 2.
    /// </summary>
    public enum AcquireSuccessMessage
    {
        Success,
        UnknownFailure,
        OutOfMemoryFailure
    }

    public interface IAncillaryWriter
    {
        /// <summary>
        /// Takes two different ICaseInfo types: caseInfo resolves through the namespace imports,
        /// and userCaseInfo is fully qualified from the Application.Ief.Case namespace.
        /// </summary>
        void WriteAncillaryInformation(ICaseInfo caseInfo,
            global::Zaldaro.Application.Ief.Case.ICaseInfo userCaseInfo,
            IManagerProvider managerProvider,
            ICaseTypes caseTypes);
    }

    /// <summary>
    /// Each member is a get-only property, so holders can read but not replace the services.
    /// Several separate ILogger properties let application, artifact, IPC, file, error and
    /// device-activity output go to different loggers.
    /// </summary>
    public interface IApplicationConfiguration
    {
        IReadOnlyList<ICaseSummaryWriter> CaseSummaryWriters { get; }

        ICaseSummary CaseSummary { get; }

        IImageSearchDefinitionFactory ImageSearchDefinitionFactory { get; }

        ISearchApplicationConfig SearchApplicationConfig { get; }

        IAcquisitionEngine AcquisitionEngine { get; }

        ISourceDecryptionManager SourceDecryptionManager { get; }

        ILogger DeviceActivityLogger { get; }

        IApplicationSettings ApplicationSettings { get; }

        ILicenseManager LicenseManager { get; }

        IEngineTelemetryManager Telemetry { get; }

        IYaraTelemetryManager YaraTelemetry { get; }

        ISourceKeyGenerator SourceKeyGenerator { get; }

        IFeatureManager FeatureManager { get; }

        IVersionHelper VersionHelper { get; }

        IOptionsManager OptionsManager { get; }

        ISearchEngineImagingController SearchEngineImagingController { get; }

        IAppFinderList AppFinder { get; }

        ISearchEnvironmentBuilder SearchEnvironmentBuilder { get; }

        ISearchDefinitionStatusUpdater SearchDefinitionStatusUpdater { get; }

        IHunterSearchManagerFactory HunterSearchManagerFactory { get; }

        ISpecialSourceRepository SpecialSourceRepository { get; }

        ILogger ApplicationLogger { get; }

        ILogger ArtifactLogger { get; }

        ILogger IpcLogger { get; }

        ILogger FileLogger { get; }

        ILogger ErrorLogger { get; }

        IFileLoggerHelper FileLoggerHelper { get; }

        IIpcManager IpcManager { get; }

        IMemorySearcherFactory MemorySearcherFactory { get; }

        IDafPersistenceHelper DafPersistenceHelper { get; }

        IEncryptionChecker EncryptionChecker { get; }

        /// <summary>
        /// Has the same IOptional&lt;string&gt; type that
        /// IHashListDbManagerOpener.GetHashListDbPath returns, so consumers must handle an absent
        /// location.
        /// </summary>
        IOptional<string> HashListDatabaseLocation { get; }

        IArtifactVersionCacheFactory ArtifactVersionCacheFactory { get; }

        ISourceHelperFactory SourceHelperFactory { get; }

        IFragmentSourceHelperFactory FragmentSourceHelperFactory { get; }

        IHitConverterFactory HitConverterFactory { get; }

        ISharedEngineHitsCollection SharedHitsCollection { get; }

        IReadOnlyCollection<string> LoadedArtifactAssemblies { get; }

        IAncillaryWriter AncillaryWriter { get; }
    }

    public interface IArtifactSelection
    {
        IEnumerable<SelectedArtifact> SelectedArtifacts { get; }
    }

    public interface IAttachmentConfigurationFactory
    {
        ICaseAttachmentManagerConfiguration Create(string outputFolderPath);
    }

    public interface IBlockRunSearcher
    {
        /// <summary>
        /// getRunsToSearch is a delegate, so the range list is produced only when it is invoked,
        /// not passed in already built.
        /// </summary>
        void SearchBlockRuns(IFileSystem fileSystem,
            global::Zaldaro.Application.Ief.Api.Search.ISearchInformation searchInfo,
            ISearchDefinition searchDefinition,
            IVolumeInfo volInfo,
            Func<IReadOnlyList<Range<long, long>>> getRunsToSearch,
            SearchType searchType,
            SourceType sourceType);
    }

    /// <summary>
    /// Extends IDisposable. HitWritten passes an int with each notification. Besides Flush,
    /// FlushHitCollection takes a flag about keeping missing sources.
    /// </summary>
    public interface ICaseArtifactWriter : IDisposable
    {
        event EventHandler<int> HitWritten;

        IArtifactHits ArtifactHits { get; }

        IKeywordSearchTerm CreateKeywordSearchTerm(KeywordSearchAlertTermType termType, string term, string list, IReadOnlyCollection<EncodingType> encodings);

        void SetupPrivilegedContentExclusion(PrivilegedContentFilter filter);

        void SetupPrivilegedContentTagging(PrivilegedContentFilter filter);

        void CompleteAttachmentWriting();

        void ReloadHitHashes(ISource initialSource, IFileSystem fileSystem);

        void UpdateSearchInformation(global::Zaldaro.Application.Ief.Api.Search.ISearchInformation searchInfo);

        void Flush();

        void OnSearchDefinitionChanged();

        void FlushHitCollection(bool keepMissingSources);

        void WriteHit(IArtifact artifact, Zaldaro.Engine.ArtifactProcessing.IWriteHitEventArgs writeHitEventArgs);
    }

    public interface ICaseGenerator
    {
        /// <summary>
        /// Receives case details and returns an ICaseDetails, along with the start time and the
        /// software name and version to record.
        /// </summary>
        ICaseDetails GenerateCaseRecords(ICaseDetails caseDetails,
            IManagerProvider managerProvider,
            ICaseAttachmentManagerConfiguration attachmentConfiguration,
            DateTime startTime,
            string softwareName,
            string currentVersion);
    }

    public interface ICaseWriter : IDisposable
    {
        event EventHandler<CaseWritingStartedEventArgs> CaseWriterScanStarting;

        ICaseSourceWriter SourceWriter { get; }

        ICaseArtifactWriter ArtifactWriter { get; }

        IManagerProvider ManagerProvider { get; }

        ISourceKeyGenerator SourceKeyGenerator { get; }

        IScan Scan { get; }

        ICaseInfo CaseInfo { get; }

        IDataStore CaseDataStore { get; }

        ICaseAttachmentManagerConfiguration AttachmentsConfiguration { get; }

        IHashFileManager FilesWithHashImporter { get; }

        /// <summary>
        /// Reports how long finalizing took through the out parameter, and takes the final
        /// ScanStatus and end time.
        /// </summary>
        void CompleteScan(DateTime endTime, ScanStatus scanStatus, out TimeSpan finalizeDuration);

        void CancelScan(DateTime endTime);

        void StartScan(DateTime startTime);

        void UpdateSearchInfo(global::Zaldaro.Application.Ief.Api.Search.ISearchInformation searchInfo);

        /// <summary>
        /// Returns bool rather than throwing in its signature, so callers must check whether the
        /// keyword terms were set up.
        /// </summary>
        bool TrySetupKeywordSearchTerms(IEnumerable<IKeyword> keywords);
    }

    public interface ICaseWriterFactory
    {
        /// <summary>
        /// Create is overloaded: with no arguments, or with the case details the user entered.
        /// </summary>
        ICaseWriter Create();

        void Finish();

        void Flush();

        ICaseWriter Create(ICaseDetails enteredCaseDetails);
    }

    public interface ICaseWriterFactoryFactory
    {
        /// <summary>
        /// The two overloads are identical except that this one takes a trailing databaseName.
        /// </summary>
        ICaseWriterFactory Create(
            ILogger logger,
            IScanDefinition scanDefinition,
            IApplicationConfiguration configuration,
            IScanContext context,
            IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator,
            IHashDbHelper hashDbHelper,
            IEnumerable<IOnArtifactHitFoundActionFactory> onHitFoundActionFactories,
            INestedContainerManager nestedContainerManager,
            int preferredNumberOfThreads,
            IScanStateManager scanStateManager,
            CancellationToken cancellationToken,
            string databaseName);

        ICaseWriterFactory Create(ILogger logger,
            IScanDefinition scanDefinition,
            IApplicationConfiguration configuration,
            IScanContext context,
            IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator,
            IHashDbHelper hashDbHelper,
            IEnumerable<IOnArtifactHitFoundActionFactory> onHitFoundActionFactories,
            INestedContainerManager nestedContainerManager,
            int preferredNumberOfThreads,
            IScanStateManager scanStateManager,
            CancellationToken cancellationToken);
    }

    public interface IDatabaseSchemaLogger
    {
        void LogFile(IFile file, IFileSystem fileSystem, ICaseAttachmentManagerConfiguration attachmentsConfiguration);
    }

    public interface IDeviceImagerExceptionHandler
    {
        /// <summary>
        /// The parameter is the fully qualified Imager.Application.Imaging.IImagingResult. The
        /// return type resolves through the namespace imports, so the method converts between the
        /// two result types.
        /// </summary>
        IImagingResult ResultFromErrorResult(Zaldaro.Imager.Application.Imaging.IImagingResult imagingResult);
    }

    public interface IDynamicImager
    {
        int NumberOfSources { get; }

        /// <summary>
        /// Returns definition and Guid pairs, the same shape as
        /// IEvidenceSourceToSearchDefinitionConverter.Convert, so the outputs of both can be
        /// combined directly.
        /// </summary>
        IEnumerable<Tuple<ISearchDefinition, Guid>> Run();
    }

    public interface IEnvironmentChange
    {
        /// <summary>
        /// Exposes only Commit and Rollback, so each change is either kept or undone by the caller.
        /// </summary>
        void Commit();

        void Rollback();
    }

    public interface IEvidenceSourceToSearchDefinitionConverter
    {
        IEnumerable<Tuple<ISearchDefinition, Guid>> Convert(IEvidenceSource evidenceSource, string tempPath,
            string evidenceNumber, DynamicImagingDefinition imagingDefinition);
    }

    public interface IExceptionToErrorReasonConverter
    {
        ErrorReasonWithStringFormattingParameters GetErrorReason(Exception exception);
    }

    /// <summary>
    /// Both overloads return a tuple with named directories and files lists. The second adds a
    /// searchPattern string.
    /// </summary>
    public interface IFileEnumerator
    {
        (List<string> directories, List<string> files) EnumerateFiles(string parentDir, bool recursive, int numFiles);

        (List<string> directories, List<string> files) EnumerateFiles(string parentDir, bool recursive,
            int numFiles, string searchPattern);
    }

    /// <summary>
    /// The three overloads build on each other, adding a search status controller, then a
    /// reparse-point flag and a filename exclusion predicate.
    /// </summary>
    public interface IFileEnumeratorFactory
    {
        IFileEnumerator Create(IFileSystem fileSystem, IFileLoggerHelper fileLoggerHelper, ILogger logger);

        IFileEnumerator Create(IFileSystem fileSystem, IFileLoggerHelper fileLoggerHelper, ILogger logger,
            ISearchStatusController searchStatus);

        IFileEnumerator Create(IFileSystem fileSystem, IFileLoggerHelper fileLoggerHelper, ILogger logger,
            ISearchStatusController searchStatus, bool followReparsePoints, Func<string, bool> excludedFilenameFilter);
    }

    public interface IFileSearcher
    {
        event EventHandler<SearchProblemEventArgs> SearchProblemEncountered;

        void SearchFullFile(IFile file, global::Zaldaro.Application.Ief.Api.Search.ISearchInformation searchInfo, ISearchDefinition searchDef,
            bool doParsing);

        void SearchFullFile(IFile file, global::Zaldaro.Application.Ief.Api.Search.ISearchInformation searchInfo, ISearchDefinition searchDef,
            bool doParsing, bool parsingOnly);

        void CarveFailedParsedItems();

        void FinalizeSearch(ISearchDefinition searchDef);

        void ProcessReturnQueue();

        /// <summary>
        /// ParseIt and ParseOnlyIt take SearchInformation, an alias for
        /// Application.Search.SearchDefinitions.SearchInformation. SearchFullFile and CarveIt take
        /// the fully qualified Application.Ief.Api.Search.ISearchInformation, so the two groups do
        /// not share a parameter type.
        /// </summary>
        void ParseIt(IFile file, SearchInformation searchInfo);

        void ParseOnlyIt(IFile file, SearchInformation searchInfo);

        /// <summary>
        /// Also takes a read-only collection of HuntStatusId values alongside the file and search
        /// information.
        /// </summary>
        void CarveIt(IFile file, global::Zaldaro.Application.Ief.Api.Search.ISearchInformation searchInfo, IReadOnlyCollection<HuntStatusId> huntStatuses);
    }
}
