/*
 * Queues artifact hits found during a search and writes them into a case database on a pool of
 * worker threads. The public WriteHit puts each hit into a bounded per-writer queue. Threads
 * started by UpdateSearchInformation run ProcessHitQueue, which takes hits from that queue or from
 * a shared collection and passes each one to the private WriteHit. That method deduplicates,
 * converts, optionally excludes or tags privileged content, stores the hit through WriteHitToCase,
 * records its hash and hands it to the on-hit actions. Analyzer hits attached to a hit are written
 * after it and carry its id. Flush and Dispose set a stop flag, join the threads and then finalize
 * or drain what is left, while search information, the evidence number and aggregated hit data are
 * static and shared by every instance.
 */
using DiscUtils;
using Zaldaro.Analytics;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Hits;
using Zaldaro.Axiom.Common.Api.CaseWriting;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Model.Case.Api;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search.Artifacts.Deduping;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Features;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Matching;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Errors;
using Zaldaro.Model.Case.Keywords;
using Zaldaro.Utilities.Dictionaries;
using Zaldaro.Utilities.Disk;
using Zaldaro.Utilities.Future;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    /// <summary>
    /// An artifact writer that writes hits to and manages a case database.
    /// </summary>
    public sealed class CaseArtifactWriter : ICaseArtifactWriter
    {
        /// <summary>
        /// Holds keys of the form "artifact name:hunter type" for requeued hits already reported to
        /// telemetry. TryAdd lets the attachment-issue notice fire once per key, and
        /// FlushHitCollection clears the set when it finishes so the notice can fire again on a
        /// later pass.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte> _requeuedHits = new ConcurrentDictionary<string, byte>(StringComparer.Ordinal);

        /// <summary>
        /// An instance initializer, so it runs after static initialization and always returns the
        /// single static aggregator that every writer in the process updates.
        /// </summary>
        public IArtifactHits ArtifactHits { get; } = _artifactHits;

        /// <summary>
        /// Capacity of the per-writer queue. With 5000 hits already waiting, the public WriteHit
        /// keeps retrying until a worker or a flush takes one out.
        /// </summary>
        private const int MaxPendingHits = 5000;

        /// <summary>
        /// Static refrence to IArtifactHits
        /// </summary>
        private static readonly IArtifactHits _artifactHits = new ArtifactHits();

        /// <summary>
        /// Static refrence to current search state
        /// </summary>
        private static ISearchInformation _searchInfo;

        /// <summary>
        /// Static refrence to evidence number
        /// </summary>
        private static string _evidenceNumber;

        /// <summary>
        /// Artifact definition versions already added to the product.
        /// </summary>
        private static readonly ConcurrentDictionary<IArtifactDefinitionVersion, object> _artifactVersionDefinedCache = new ConcurrentDictionary<IArtifactDefinitionVersion, object>();

        private static readonly List<Type> INT_TYPES = new List<Type>()
        {
            typeof(Int32),
            typeof(Int16),
            typeof(Int64),
            typeof(UInt32),
            typeof(UInt16),
            typeof(UInt64),
        };

        /// <summary>
        /// The data store representing the case.
        /// </summary>
        private readonly IDataStore _caseDataStore;

        /// <summary>
        /// Manager provider.
        /// </summary>
        private readonly IManagerProvider _managerProvider;

        /// <summary>
        /// Info about the current case.
        /// </summary>
        private readonly ICaseInfo _caseInfo;

        /// <summary>
        /// Represents a little manager for storing attachments in the db, cause it's complicated.
        /// </summary>
        private readonly ICaseAttachmentManager _caseAttachmentManager;

        /// <summary>
        /// Represents a manager for storing large string and binary artifact fragment data in the db.
        /// </summary>
        private readonly ICaseAttachmentContentManager _caseAttachmentContentManager;

        /// <summary>
        /// Product config representing the case.
        /// </summary>
        private readonly IProductConfig _productConfig;

        /// <summary>
        /// Opened in the constructor before any hits can be queued.
        /// </summary>
        private readonly IFeatureManager _featuresManager;

        /// <summary>
        /// Concrrent store for hits until this writer can writes out the hits into the case. This is a capped collection used to restrict memory usage.
        /// </summary>
        private readonly IProducerConsumerCollection<IEngineHit> _hitsCollection;

        /// <summary>
        /// The converter from a found hit to a scanned hit.
        /// </summary>
        private readonly IHitConverter _hitConverter;

        /// <summary>
        /// Shared collection to grab hits from if this case writer doesn't have any left to write out.
        /// </summary>
        private readonly ISharedEngineHitsCollection _sharedHits;

        /// <summary>
        /// Controller of OnHitFoundActions
        /// </summary>
        private readonly IOnHitFoundActionsController _onHitFoundActionsController;

        /// <summary>
        /// Used once, in the constructor, to create the text extractor provider handed to the
        /// attachment content manager factory.
        /// </summary>
        private readonly ITextExtractorProviderFactory _textExtractorProviderFactory;

        /// <summary>
        /// Amount of threads this artifact writer will use when publishing hits to <see cref="ArtifactHitPublisher"/>.
        /// </summary>
        private readonly int _numPublisherThreads;

        /// <summary>
        /// Collection of managed hit processing threads.
        /// </summary>
        private readonly IList<IThreadWrapper> _hitProcessingThreads;

        /// <summary>
        /// Passed to the hit converter, the product config lookup and the database problem
        /// publisher.
        /// </summary>
        private readonly IScan _scan;

        /// <summary>
        /// Supplies the primary cancellation token that Flush uses while it waits for on-hit
        /// actions to finish.
        /// </summary>
        private readonly IScanStateManager _scanStateManager;

        /// <summary>
        /// Used here only as an argument to the database problem publisher.
        /// </summary>
        private readonly IFragmentSourceHelper _fragmentSourceHelper;

        /// <summary>
        /// The logger and the telemetry manager below feed the logging and telemetry problem
        /// publishers. The telemetry manager is also told about attachment issues on requeued hits.
        /// </summary>
        private readonly Zaldaro.Logging.ILogger _logger;

        private readonly IEngineTelemetryManager _engineTelemetryManager;

        /// <summary>
        /// Decides whether a hit is unique for the current evidence number, remembers written hits,
        /// and can reload or clear its known hashes.
        /// </summary>
        private readonly ICaseHitDeduplicator _hitDeduplicator;

        /// <summary>
        /// Passed only to the database problem publisher.
        /// </summary>
        private readonly IArtifactVersionCache _artifactVersionCache;

        /// <summary>
        /// Creates the named hit processing threads in UpdateSearchInformation.
        /// </summary>
        private readonly IWorkerThreadFactory _workerThreadFactory;

        /// <summary>
        /// Taken from the manager provider and used to attach privileged-content tags to hits after
        /// they are written.
        /// </summary>
        private readonly ITagManager _tagManager;

        /// <summary>
        /// Set by SetupPrivilegedContentTagging. Once true, every written hit is checked for
        /// keyword tags.
        /// </summary>
        private bool _privilegedContentTagging;

        /// <summary>
        /// Set by SetupPrivilegedContentExclusion. Once true, hits the exclusion matcher rejects
        /// are dropped before they are written.
        /// </summary>
        private bool _privilegedContentExclusion;

        /// <summary>
        /// Both Setup methods assign this field, so it holds the filter from whichever one ran
        /// last. Tagging uses it for matches in string fragments.
        /// </summary>
        private Zaldaro.Engine.ArtifactProcessing.PrivilegedContentFilter _privilegedContentFilter;

        /// <summary>
        /// Tagging matcher that finds keyword-matched tags inside a scanned hit's attachments.
        /// </summary>
        private PrivilegedContentArtifactHitMatcher _privilegedContentArtifactHitTaggingMatcher;

        /// <summary>
        /// Exclusion matcher that decides, from a scanned hit's attachments, whether the hit is
        /// kept.
        /// </summary>
        private PrivilegedContentArtifactHitMatcher _privilegedContentArtifactHitExclusionMatcher;

        /// <summary>
        /// Cleared by UpdateSearchInformation and set by Flush and Dispose. Workers exit only once
        /// it is set and the local queue is empty.
        /// </summary>
        private bool _stopProcessingHits;

        /// <summary>
        /// Replaced as a whole by BuildProblemPublishers. PublishProblem iterates over whichever
        /// array is current.
        /// </summary>
        private IReadOnlyCollection<IProblemPublisher> _problemPublishers;

        /// <summary>
        /// Given to both privileged-content matchers when they are created.
        /// </summary>
        private readonly ITempFileManager _tempFileManager;

        /// <summary>
        /// Raised after each hit is queued. The argument is the managed thread id of the caller,
        /// not a count.
        /// </summary>
        public event EventHandler<int> HitWritten;

        /// <summary>
        /// Constructs a case artifact writer.
        /// </summary>
        /// <param name="caseDataStore">The data store representing the case.</param>
        /// <param name="managerProvider">Manager provider.</param>
        /// <param name="caseInfo">Info about the current case.</param>
        /// <param name="scan">Scan info for the current scan.</param>
        /// <param name="featuresManager"></param>
        /// <param name="hitConverter">Hit converter.</param>
        /// <param name="sharedHits">The collection of shared hits to write.</param>
        /// <param name="onHitFoundActionsController"> Controller of OnHitFoundActions.</param>
        /// <param name="preferredNumberOfThreads">The preferred number of threads to use while processing found hits. (Will be overridden if it is too high or less than 1.)</param>
        /// <param name="scanStateManager"></param>
        /// <param name="fragmentSourceHelper"></param>
        /// <param name="logger"></param>
        /// <param name="hitDeduplicator"></param>
        /// <param name="artifactVersionCache"></param>
        internal CaseArtifactWriter(IDataStore caseDataStore,
                                    IManagerProvider managerProvider,
                                    ICaseInfo caseInfo,
                                    IScan scan,
                                    ICaseAttachmentManager caseAttachmentManager,
                                    Zaldaro.Manager.Attachments.ICaseAttachmentContentManagerFactory caseAttachmentContentManagerFactory,
                                    IFeatureManager featuresManager,
                                    ITempFileManager tempFileManager,
                                    IHitConverter hitConverter,
                                    ISharedEngineHitsCollection sharedHits,
                                    ITextExtractorProviderFactory textExtractorProviderFactory,
                                    IOnHitFoundActionsController onHitFoundActionsController,
                                    int preferredNumberOfThreads,
                                    IScanStateManager scanStateManager,
                                    IFragmentSourceHelper fragmentSourceHelper,
                                    Zaldaro.Logging.ILogger logger,
                                    IEngineTelemetryManager engineTelemetryManager,
                                    ICaseHitDeduplicator hitDeduplicator,
                                    IArtifactVersionCache artifactVersionCache,
                                    IWorkerThreadFactory workerThreadFactory)
            : this(caseDataStore,
                   managerProvider,
                   caseInfo,
                   scan,
                   caseAttachmentManager,
                   caseAttachmentContentManagerFactory,
                   featuresManager,
                   tempFileManager,
                   hitConverter,
                   sharedHits,
                   textExtractorProviderFactory,
                   onHitFoundActionsController,
                   preferredNumberOfThreads,
                   scanStateManager,
                   fragmentSourceHelper,
                   logger,
                   engineTelemetryManager,
                   hitDeduplicator,
                   artifactVersionCache,
                   workerThreadFactory,
                   null)
        {
        }

        /// <summary>
        /// Constructs a case artifact writer.
        /// </summary>
        /// <param name="caseDataStore">The data store representing the case.</param>
        /// <param name="managerProvider">Manager provider.</param>
        /// <param name="caseInfo">Info about the current case.</param>
        /// <param name="scan">Scan info for the current scan.</param>
        /// <param name="featuresManager"></param>
        /// <param name="hitConverter">Hit converter.</param>
        /// <param name="sharedHits">The collection of shared hits to write.</param>
        /// <param name="onHitFoundActionsController"> Controller of OnHitFoundActions.</param>
        /// <param name="preferredNumberOfThreads">The preferred number of threads to use while processing found hits. (Will be overridden if it is too high or less than 1.)</param>
        /// <param name="searchInfo"></param>
        /// <param name="scanStateManager"></param>
        /// <param name="fragmentSourceHelper"></param>
        /// <param name="logger"></param>
        /// <param name="hitDeduplicator"></param>
        /// <param name="artifactVersionCache"></param>
        internal CaseArtifactWriter(IDataStore caseDataStore,
                                    IManagerProvider managerProvider,
                                    ICaseInfo caseInfo,
                                    IScan scan,
                                    ICaseAttachmentManager caseAttachmentManager,
                                    Zaldaro.Manager.Attachments.ICaseAttachmentContentManagerFactory caseAttachmentContentManagerFactory,
                                    IFeatureManager featuresManager,
                                    ITempFileManager tempFileManager,
                                    IHitConverter hitConverter,
                                    ISharedEngineHitsCollection sharedHits,
                                    ITextExtractorProviderFactory textExtractorProviderFactory,
                                    IOnHitFoundActionsController onHitFoundActionsController,
                                    int preferredNumberOfThreads,
                                    IScanStateManager scanStateManager,
                                    IFragmentSourceHelper fragmentSourceHelper,
                                    Zaldaro.Logging.ILogger logger,
                                    IEngineTelemetryManager engineTelemetryManager,
                                    ICaseHitDeduplicator hitDeduplicator,
                                    IArtifactVersionCache artifactVersionCache,
                                    IWorkerThreadFactory workerThreadFactory,
                                    ISearchInformation searchInfo)
        {
            // Checks these dependencies before anything is assigned. Construction fails fast if
            // any of them is null.
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(caseInfo, nameof(caseInfo));
            Contract.RequireNotNull(hitConverter, nameof(hitConverter));
            Contract.RequireNotNull(sharedHits, nameof(sharedHits));
            Contract.RequireNotNull(caseAttachmentManager, nameof(caseAttachmentManager));
            Contract.RequireNotNull(onHitFoundActionsController, nameof(onHitFoundActionsController));
            Contract.RequireNotNull(fragmentSourceHelper, nameof(fragmentSourceHelper));
            Contract.RequireNotNull(logger, nameof(logger));
            Contract.RequireNotNull(hitDeduplicator, nameof(hitDeduplicator));
            Contract.RequireNotNull(artifactVersionCache, nameof(artifactVersionCache));
            Contract.RequireNotNull(workerThreadFactory, nameof(workerThreadFactory));

            _caseDataStore = caseDataStore;
            _managerProvider = managerProvider;
            _caseInfo = caseInfo;

            _scan = scan;
            _tempFileManager = tempFileManager;
            _textExtractorProviderFactory = textExtractorProviderFactory;
            // Built from the case data store, a newly created text extractor provider and the
            // keyword search term manager. It is the same content manager passed to every
            // CreateHit call.
            _caseAttachmentContentManager = caseAttachmentContentManagerFactory.Create(caseDataStore, _textExtractorProviderFactory.Create(), _managerProvider.KeywordSearchTerm);

            _caseAttachmentManager = caseAttachmentManager;
            // Resolved once per writer. Every artifact version registration and hit conversion
            // uses this same product config.
            _productConfig = _managerProvider.Product.GetByScan(_scan);
            _featuresManager = featuresManager;

            _featuresManager.Open();

            // Hits from the public WriteHit land here first. Workers and FlushHitCollection always
            // try this queue before the shared one.
            _hitsCollection = new CappedConcurrentQueue<IEngineHit>(MaxPendingHits);

            _hitConverter = hitConverter;
            _sharedHits = sharedHits;

            _onHitFoundActionsController = onHitFoundActionsController;

            // No threads are started here. UpdateSearchInformation creates this many workers
            // whenever the list is empty.
            _numPublisherThreads = EngineThreadCalculator.CalculateNumThreads(preferredNumberOfThreads);
            _hitProcessingThreads = new List<IThreadWrapper>(_numPublisherThreads);

            _scanStateManager = scanStateManager;
            _fragmentSourceHelper = fragmentSourceHelper;
            _logger = logger;
            _engineTelemetryManager = engineTelemetryManager;
            _hitDeduplicator = hitDeduplicator;
            _artifactVersionCache = artifactVersionCache;

            _workerThreadFactory = workerThreadFactory;

            _tagManager = _managerProvider.Tag;
            // Writes the static field, so this value, including null, replaces what any other
            // instance had set.
            _searchInfo = searchInfo;

            // Runs after _searchInfo is assigned, so the database publisher is included only when
            // search info was supplied.
            BuildProblemPublishers();
        }

        public void CompleteAttachmentWriting()
        {
            // Signal the attachment manager that we're done.
            _caseAttachmentManager.CompleteAttachmentWriting();
        }

        /// <summary>
        /// Rebuilds the deduplicator's known hashes from the given source and file system, so later
        /// IsUniqueHit checks compare against them.
        /// </summary>
        public void ReloadHitHashes(ISource initialSource, IFileSystem fileSystem)
        {
            _hitDeduplicator.ReloadHitHashes(initialSource, fileSystem);
        }

        /// <summary>
        /// Can be called repeatedly. Each call swaps in new search state for later hits and
        /// rebuilds the publishers. Worker threads are created only while the thread list is empty,
        /// which is true at first and again after Flush clears it.
        /// </summary>
        public void UpdateSearchInformation(ISearchInformation searchInfo)
        {
            _evidenceNumber = searchInfo.EvidenceNumber;
            _searchInfo = searchInfo;
            // Must be cleared before workers start. Otherwise a worker would see the flag left by
            // an earlier Flush and exit as soon as the local queue was empty.
            _stopProcessingHits = false;

            BuildProblemPublishers();

            // check if the threads are already running
            // (this is so that search state info can be updated by calling this method multiple times
            // and publish with the correct state info in the case DB)
            if (_hitProcessingThreads.Count == 0)
            {
                // Numbering starts at 1, so with four publisher threads the workers are named "Hit
                // Processing Thread 1" through "Hit Processing Thread 4".
                for (var i = 1; i <= _numPublisherThreads; i++)
                {
                    var thread = _workerThreadFactory.CreateThreadWrapper(ProcessHitQueue, $"Hit Processing Thread {i}");
                    // Let these threads run until we're done.
                    thread.Start();
                    // The wrapper is kept so that Flush and Dispose can check, join or abort it
                    // later.
                    _hitProcessingThreads.Add(thread);
                }
            }
        }

        /// <summary>
        /// Stops the workers and waits for them. If every worker ends, it flushes the data store
        /// and waits for pending on-hit actions. If any worker is still alive after its wait, it is
        /// aborted and a TimeoutException is thrown before the data store flush. The thread list is
        /// cleared on both paths, so a later UpdateSearchInformation starts new workers.
        /// </summary>
        public void Flush()
        {
            // Workers leave their loop only once the local queue is also empty, so the backlog is
            // written before they stop.
            _stopProcessingHits = true;

            var timeout = TimeSpan.FromMinutes(30);

            // Threads are joined one after another and each Join has its own 30-minute limit. With
            // three stuck threads, the worst wait before the check below is 90 minutes.
            foreach (var thread in _hitProcessingThreads.Where(x => x.IsAlive))
            {
                thread.Join(timeout);
            }

            if (_hitProcessingThreads.Any(hpt => hpt.IsAlive))
            {
                Zaldaro.Logging.Logger.Error("One or more hit processing threads failed to finish within the time limit.");
                foreach (var thread in _hitProcessingThreads.Where(x => x.IsAlive))
                {
                    // Abort raises ThreadAbortException in the worker. ProcessHitQueue catches it
                    // to report the hit it was writing.
                    thread.Abort();
                }

                _hitProcessingThreads.Clear();
                throw new System.TimeoutException("One or more hit processing threads failed to finish within the time limit.");
            }

            _hitProcessingThreads.Clear();

            // Runs only after every worker has ended, so all hits they wrote are included.
            _caseDataStore.Flush();

            try
            {
                // Wait wraps failures in an AggregateException. A cancellation of the primary
                // token is only logged, while any other inner exception is rethrown.
                _onHitFoundActionsController.FinalizeAsync(_scanStateManager.PrimaryCancelTokenSource.Token).Wait();
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException is OperationCanceledException)
                {
                    Zaldaro.Logging.Logger.Info("Cancelled scan while waiting for on hit actions to be finished");
                }
                else
                {
                    // A bare rethrow keeps the original AggregateException and its stack trace for
                    // the caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Tells the deduplicator to drop its deduplication capabilities. Later uniqueness checks
        /// work from whatever it rebuilds.
        /// </summary>
        public void OnSearchDefinitionChanged()
        {
            _hitDeduplicator.ClearDedupingCapabilities();
        }

        public IKeywordSearchTerm CreateKeywordSearchTerm(KeywordSearchAlertTermType termType,
                                                          string term,
                                                          string list,
                                                          IReadOnlyCollection<EncodingType> encodings)
        {
            // Only the term is validated. The list and encodings are passed through unchanged.
            Contract.RequireNotNullOrWhiteSpace(term, nameof(term));

            return _managerProvider.KeywordSearchTerm.AddKeywordSearchTerm(termType, term, list, encodings);
        }

        /// <summary>
        /// After this call, the private WriteHit asks the exclusion matcher about every hit before
        /// writing it. Calling it again replaces the matcher and the shared filter.
        /// </summary>
        public void SetupPrivilegedContentExclusion(Zaldaro.Engine.ArtifactProcessing.PrivilegedContentFilter filter)
        {
            _privilegedContentExclusion = true;
            _privilegedContentFilter = filter;
            _privilegedContentArtifactHitExclusionMatcher = new PrivilegedContentArtifactHitMatcher(filter, _tempFileManager);
        }

        /// <summary>
        /// Creates a separate tagging matcher over the filter. If exclusion was set up with a
        /// different filter, _privilegedContentFilter now points to this one while the exclusion
        /// matcher keeps its own.
        /// </summary>
        public void SetupPrivilegedContentTagging(Zaldaro.Engine.ArtifactProcessing.PrivilegedContentFilter filter)
        {
            _privilegedContentTagging = true;
            _privilegedContentFilter = filter;
            _privilegedContentArtifactHitTaggingMatcher = new PrivilegedContentArtifactHitMatcher(filter, _tempFileManager);
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) does all the work, and finalization is suppressed because the class
            // defines no finalizer work of its own.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs on the search thread. It only queues the hit, and the database write happens later
        /// on a worker thread or in FlushHitCollection.
        /// </summary>
        public void WriteHit(IArtifact artifact, IWriteHitEventArgs writeHitEventArgs)
        {
            Contract.RequireNotNull(artifact, nameof(artifact));
            Contract.RequireNotNull(writeHitEventArgs, nameof(writeHitEventArgs));

            var engineHit = new EngineHit(artifact, writeHitEventArgs.Hit, writeHitEventArgs.AnalyzerHits, writeHitEventArgs.HunterType);

            // TryAdd fails while the capped queue is full. The loop then spins and blocks the
            // caller until space opens.
            while (!_hitsCollection.TryAdd(engineHit))
            {
                // Spin until we've written it into the queue
                // If this becomes a problem, which there are many ways this can become a problem, we should manage it. It shouldn't
                // happen very often though.
            }

            HitWritten?.Invoke(this, Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Drains both collections on the caller's thread instead of the workers. With
        /// keepMissingSources false, it writes until both collections are empty. With true, it
        /// stops as soon as neither collection holds a hit with status Ok, and leaves the remaining
        /// non-Ok hits in place. A hit is taken from the local queue first, so a non-Ok hit can be
        /// written while Ok hits are still waiting.
        /// </summary>
        public void FlushHitCollection(bool keepMissingSources)
        {
            // If there is nothing in the collection, consider it flushed and return.
            IEngineHit engineHit;
            // For example, with keepMissingSources true and a local queue holding a SourceMissing
            // hit followed by an Ok hit, both are taken and written in order. The loop then stops
            // because no Ok hit remains.
            while ((!keepMissingSources || _hitsCollection.Any(x => x.Status == HitStatus.Ok) || _sharedHits.SharedHitsCollection.Any(x => x.Status == HitStatus.Ok))
                   && (_hitsCollection.TryTake(out engineHit) || _sharedHits.SharedHitsCollection.TryTake(out engineHit)))
            {
                // Order of these parameters is important. We don't want to request the fragment value in the case HitStatus.SourceMissing is false as it may be a Fragment that
                // cannot be obtained without the source. Always request the fragment value in the case of the hit status being false.
                bool hasBeenRequeued = !(engineHit.Status == HitStatus.SourceMissing) && keepMissingSources;
                bool hasRelatedHits = engineHit.AnalyzerHits != null && engineHit.AnalyzerHits.Any();

                // The seventh argument becomes the converter's requeue flag. It is false for
                // SourceMissing hits and whenever keepMissingSources is false. Non-Ok hits skip
                // deduplication through the fifth argument.
                var scanArtifactHitTypeId = WriteHit(engineHit.Artifact, engineHit.Hit, engineHit.HunterType, engineHit.AnalyzerHits, engineHit.Status != HitStatus.Ok, hasRelatedHits, hasBeenRequeued);
                // Empty means the hit was not written, for example because it was a duplicate, was
                // not converted, was requeued or was excluded. Its analyzer hits are then skipped.
                if (scanArtifactHitTypeId == ScanArtifactHitTypeId.Empty)
                {
                    Zaldaro.Logging.Logger.Debug("Dropped a hit because one or more of its sources could not be found in the the case DB or the explored source collection.");
                    continue;
                }

                if (engineHit.AnalyzerHits == null)
                {
                    continue;
                }

                // Each analyzer hit gets a fragment holding the parent's new hit id and is then
                // written as a hit of its own, with no nested analyzer hits and without being
                // treated as processed before.
                foreach (var analyzerHit in engineHit.AnalyzerHits)
                {
                    analyzerHit.SetArtifactId(new ArtifactIdFragment(scanArtifactHitTypeId));
                    // The lock serializes analyzer-hit writes for the same artifact object across
                    // threads. The parent write above is not inside it.
                    lock (engineHit.Artifact)
                    {
                        // True for every analyzer hit except the last, so only the last one
                        // schedules CleanupHit on its own fragments once its on-hit actions
                        // finish.
                        hasRelatedHits = analyzerHit != engineHit.AnalyzerHits.Last();
                        WriteHit(analyzerHit.Artifact, analyzerHit, null, Enumerable.Empty<IFoundAnalyzerHit>(), false, hasRelatedHits);
                    }
                }
            }

            // Clearing the reported keys lets the attachment-issue telemetry fire again on the
            // next pass.
            _requeuedHits.Clear();
        }

        /// <summary>
        /// Sends the problem to each publisher in array order. An exception from one publisher
        /// stops the ones after it.
        /// </summary>
        public void PublishProblem(IArtifact artifact, Zaldaro.Artifacts.Api.Engine.ISearchableSource source, ErrorGroup errorGroup, ErrorReason reason, Exception ex, string details)
        {
            foreach (var p in _problemPublishers)
            {
                p.PublishProblem(artifact, source, errorGroup, reason, ex, details);
            }
        }

        private void BuildProblemPublishers()
        {
            // A new logging and a new telemetry publisher are created on every call. The telemetry
            // publisher formats exceptions by wrapping the general exception string formatter.
            var loggingProblemPublisher = new Zaldaro.Engine.Common.Search.ProblemPublisher.LoggingProblemPublisher(_logger);
            var telemetryProblemPublisher = new Zaldaro.Engine.Common.Search.ProblemPublisher.TelemetryProblemPublisher(_engineTelemetryManager, new Zaldaro.Analytics.GoogleAnalytics.GoogleAnalyticsExceptionStringFormatter(new Zaldaro.Utilities.Exceptions.ExceptionStringFormatter()));
            // Without search info (from the constructor or UpdateSearchInformation), problems go only
            // to the log and telemetry. With it, they are also written into the case.
            _problemPublishers = _searchInfo == null ?
                new IProblemPublisher[] { loggingProblemPublisher, telemetryProblemPublisher } :
                new IProblemPublisher[] { loggingProblemPublisher, telemetryProblemPublisher, new Zaldaro.Engine.Common.Search.ProblemPublisher.DatabaseProblemPublisher(
                    _scan,
                    _searchInfo,
                    _managerProvider.SourceException,
                    _fragmentSourceHelper,
                    null,
                    _caseInfo,
                    _managerProvider,
                    _artifactVersionCache,
                    _logger)
                };
        }

        /// <summary>
        /// Registers the hit's artifact definition version if needed, then creates the hit, all
        /// inside one BeginUpdate and EndUpdate pair. EndUpdate is in finally, so a failure in
        /// either call still closes the update before the exception reaches the private WriteHit.
        /// </summary>
        private IScanArtifactHit WriteHitToCase(IScannedHit scannedHit)
        {
            _caseDataStore.BeginUpdate();

            try
            {
                // Better to be sure.
                if (!_artifactVersionDefinedCache.ContainsKey(scannedHit.ArtifactDefinitionVersion))
                {
                    // The cache is static and keyed only by version, so a version registered by
                    // any writer in the process is skipped here.
                    _managerProvider.Product.AddArtifactVersionIfNotExists(_productConfig, scannedHit.ArtifactDefinitionVersion);
                    _artifactVersionDefinedCache[scannedHit.ArtifactDefinitionVersion] = null;
                }

                // Stores the scanned hit with its attachments, content, keyword terms and media
                // categories, and returns the created hit whose HitId is used for tags, hashes and
                // analyzer hits.
                return _managerProvider.Hit.CreateHit(scannedHit, _caseAttachmentManager, _caseAttachmentContentManager, _managerProvider.KeywordSearchTerm, _managerProvider.MediaCategoryManager, true);
            }
            finally
            {
                _caseDataStore.EndUpdate();
            }
        }

        /// <summary>
        /// Worker loop. It takes from the local queue first and then from the shared collection,
        /// sleeping 100 ms when both are empty. The exit check looks only at the stop flag and the
        /// local queue, so hits left in the shared collection are not waited for. A failed write is
        /// logged and leaves the id Empty, so that hit's analyzer hits are not written.
        /// </summary>
        private void ProcessHitQueue()
        {
            while (!_stopProcessingHits || _hitsCollection.Count > 0)
            {
                IEngineHit engineHit;

                if (!_hitsCollection.TryTake(out engineHit) && !_sharedHits.SharedHitsCollection.TryTake(out engineHit))
                {
                    Thread.Sleep(100); // Give it a bit to catch up before we try writing out hits again.
                    continue;
                }

                var foundScanArtifactHitTypeId = ScanArtifactHitTypeId.Empty;
                try
                {
                    // Passed to the private WriteHit, so a parent that has analyzer hits does not
                    // schedule cleanup of its own fragments.
                    bool hasRelatedHits = engineHit.AnalyzerHits != null && engineHit.AnalyzerHits.Any();

                    // Just eating the exception for now.
                    try
                    {
                        // Non-Ok hits are treated as processed before and skip deduplication. The
                        // private WriteHit has already published problems and cleaned up before
                        // any exception reaches the catch below.
                        foundScanArtifactHitTypeId = WriteHit(engineHit.Artifact, engineHit.Hit, engineHit.HunterType, engineHit.AnalyzerHits, engineHit.Status != HitStatus.Ok, hasRelatedHits);
                    }
                    catch (Exception ex)
                    {
                        Zaldaro.Logging.Logger.Warn(ex.Message, ex);
                    }

                    if (foundScanArtifactHitTypeId == ScanArtifactHitTypeId.Empty || engineHit.AnalyzerHits == null)
                    {
                        continue;
                    }

                    foreach (var analyzerHit in engineHit.AnalyzerHits)
                    {
                        analyzerHit.SetArtifactId(new ArtifactIdFragment(foundScanArtifactHitTypeId));
                        lock (engineHit.Artifact)
                        {
                            // As in FlushHitCollection, only the last analyzer hit is written with
                            // hasRelatedHits false.
                            hasRelatedHits = analyzerHit != engineHit.AnalyzerHits.Last();
                            WriteHit(analyzerHit.Artifact, analyzerHit, null, Enumerable.Empty<IFoundAnalyzerHit>(), false, hasRelatedHits);
                        }
                    }
                }
                catch (ThreadAbortException tae)
                {
                    // The sources are read before the abort is reset. Each one gets a separate
                    // problem report below.
                    var sources = engineHit.Hit.GetSources();
                    // Without ResetAbort, the abort would be raised again at the end of this catch
                    // block. Here the reporting and cleanup run, and the return then ends the
                    // thread.
                    Thread.ResetAbort();

                    foreach (var source in sources)
                    {
                        PublishProblem(engineHit.Artifact, source.Source, ErrorGroupRegistry.CaseWriterFailure, ErrorReasonRegistry.ArtifactHitWritingError, tae, string.Empty);
                    }

                    CleanupHit(engineHit.Hit);
                    return;
                }
                catch (Exception ex)
                {
                    Zaldaro.Logging.Logger.Warn(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns the written hit's id, or Empty when the hit is dropped. In order, it
        /// deduplicates, converts, handles a requeue, applies exclusion, writes, tags, stores the
        /// hash, remembers the hit, publishes on-hit actions and updates the aggregator. On any
        /// exception it publishes a problem for each source, disposes the hit's fragments and
        /// rethrows.
        /// </summary>
        private ScanArtifactHitTypeId WriteHit(IArtifact artifact, IFoundHit hit, Type hunterType, IEnumerable<IFoundAnalyzerHit> analyzerHits, bool hasBeenProcessedBefore, bool hasRelatedHits, bool requeue = true)
        {
            try
            {
                string hash = string.Empty;
                // Hits already processed before skip the uniqueness check, so the hash stays empty
                // and no hash row is written for them further down.
                if (!hasBeenProcessedBefore)
                {
                    var (isUnique, uniqueHash) = _hitDeduplicator.IsUniqueHit(artifact, hit, _evidenceNumber);
                    if (!isUnique)
                    {
                        CleanupHit(hit);
                        return ScanArtifactHitTypeId.Empty;
                    }

                    hash = uniqueHash;
                }

                // The requeue flag is forwarded to the converter, which can return null, the
                // RequeuedHit sentinel or a scanned hit.
                var scannedHit = _hitConverter.ConvertFoundHitToScannedHit(_productConfig, _scan, _searchInfo, artifact, hit, hunterType, analyzerHits, requeue);
                if (scannedHit == null)
                {
                    CleanupHit(hit);
                    return ScanArtifactHitTypeId.Empty;
                }

                // The sentinel is compared by reference. CleanupHit is not called on this path, so
                // the hit's fragments stay open.
                if (scannedHit == HitConverter.RequeuedHit)
                {
                    // For example, an artifact with no descriptor and a null hunter type gives the
                    // key NoFriendlyName:NoHunterType.
                    string key = $"{((IArtifactMetadata)artifact)?.Descriptor?.Name?.FriendlyValue ?? "NoFriendlyName"}:{hunterType?.Name ?? "NoHunterType"}";
                    // Telemetry is notified only when the hit holds a disposable fragment value
                    // and the key is new since the last FlushHitCollection.
                    if (HasDisposableFragment(hit) && _requeuedHits.TryAdd(key, 0))
                    {
                        _engineTelemetryManager.NotifyAttachmentIssue(((IArtifactMetadata)artifact)?.Descriptor?.Name?.FriendlyValue ?? "NoFriendlyName", hunterType?.Name ?? "NoHunterType");
                    }
                    return ScanArtifactHitTypeId.Empty;
                }

                if (_privilegedContentExclusion)
                {
                    // When the matcher reports that the attachments do not justify keeping the
                    // hit, the hit is cleaned up and dropped before anything reaches the case.
                    var doesHitContainNonPrivilegedContent = _privilegedContentArtifactHitExclusionMatcher.ShouldIncludeHitByAttachment(scannedHit);

                    if (!doesHitContainNonPrivilegedContent)
                    {
                        CleanupHit(hit);
                        return ScanArtifactHitTypeId.Empty;
                    }
                }

                // Tagging and the hash row both need the HitId created here, so they come after
                // this write.
                var scanHit = WriteHitToCase(scannedHit);

                if (_privilegedContentTagging)
                {
                    // Tags come from two sources, keyword matches in the hit's string fragments
                    // and keyword matches inside its attachments, and both sets are added below.
                    var keywordTags = _privilegedContentFilter.GetKeywordMatchesInStringFragment(artifact, hit);
                    var keywordMatchedTags = _privilegedContentArtifactHitTaggingMatcher.GetKeywordMatchedTagsInAttachment(scannedHit);

                    if (keywordTags.Any() || keywordMatchedTags.Any())
                    {
                        // The record pairs the new hit id with the version record id, which is
                        // what the tag manager attaches tags to.
                        var record = new ScanArtifactRecord(scanHit.HitId, scannedHit.ArtifactDefinitionVersion.ArtifactVersionRecordId);

                        foreach (var (_, tag) in keywordTags)
                        {
                            _tagManager.AddHitTag(_caseInfo, record, tag, false);
                        }

                        foreach (var (_, tag) in keywordMatchedTags)
                        {
                            _tagManager.AddHitTag(_caseInfo, record, tag, false);
                        }
                    }
                }

                // Write out hit hash data if it is available
                if (!string.IsNullOrEmpty(hash))
                {
                    // The hash is stored under the root of the current source. When there is no
                    // current source, it uses the root of the scanned hit's first source.
                    var scanId = _searchInfo.CurrentSource == null ? scannedHit.Sources.Keys.First().RootSourceId : _searchInfo.CurrentSource.RootSourceId;
                    _managerProvider.Hit.AddHitHash(hash, scanId, scanHit.HitId);
                }

                // Called only for hits that reach this point. Dropped, requeued and excluded hits
                // returned earlier.
                _hitDeduplicator.RememberHitIfRequired(hit);

                var hitActionsTask = _onHitFoundActionsController.PublishHitFound(artifact, hit, scannedHit, scannedHit.ArtifactDefinitionVersion, scanHit);
                // Cleanup waits until the on-hit actions are done with the fragments. ContinueWith
                // runs whether the task succeeds, faults or is cancelled. A parent with analyzer
                // hits skips this, and cleanup of its own fragments is not scheduled.
                if (!hasRelatedHits)
                {
                    hitActionsTask.ContinueWith((_) =>
                    {
                        CleanupHit(hit);
                    });
                }

                // Recorded in the process-wide aggregator with the evidence number and platform
                // from the current search information.
                _artifactHits.AddOrUpdate(hit, scannedHit.HitType, hunterType, _searchInfo.EvidenceNumber, _searchInfo.Platform.ToString(), artifact);

                return scanHit.HitId;
            }
            catch (Exception ex)
            {
                // Every source of the failing hit gets a separate case-writer problem before the
                // exception is rethrown to the caller.
                var sources = hit.GetSources();
                foreach (var source in sources)
                {
                    PublishProblem(artifact, source.Source, ErrorGroupRegistry.CaseWriterFailure, ErrorReasonRegistry.ArtifactHitWritingError, ex, string.Empty);
                }
                CleanupHit(hit);
                throw;
            }
        }

        private bool HasDisposableFragment(Zaldaro.Artifacts.Api.Hits.IFoundHit hit)
        {
            // Looks for a fragment value that implements IDisposable. Null fragments count as not
            // disposable.
            return hit.Values.Any(fragment => (fragment?.Value) is IDisposable);
        }

        #region Protected and Private Utility Methods

        /// <summary>
        /// Stops the workers and gives each one up to 1,800,000 ms, which is 30 minutes, without
        /// aborting it. It then drains both collections on this thread with keepMissingSources
        /// false, so hits left in the shared collection are written as well. Finally it disposes
        /// the attachment managers and the on-hit actions controller.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            _stopProcessingHits = true;

            foreach (var hpt in _hitProcessingThreads.Where(x => x.IsAlive))
            {
                hpt.Join(1800000); // Provide an extra 30 mins to finish all hits. Should be long enough don't you think?
            }

            // Runs after the joins, so in the normal case no worker is still taking hits while
            // this drains the queues.
            FlushHitCollection(false);

            _caseAttachmentManager?.Dispose();
            _caseAttachmentContentManager?.Dispose();
            _onHitFoundActionsController.Dispose();
        }

        /// <summary>
        /// Disposes each fragment value that implements IDisposable. Null fragments and
        /// non-disposable values are skipped, and the fragments stay in the hit.
        /// </summary>
        private void CleanupHit(IFoundHit hit)
        {
            foreach (var fragment in hit.Values)
            {
                var disposable = fragment?.Value as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Read-only fragment that links an analyzer hit to its parent. It carries the parent's hit
        /// id as a string and has an empty set of locations.
        /// </summary>
        private class ArtifactIdFragment : IFragment, IEquatable<Zaldaro.Artifacts.Api.Fragments.IFragment>
        {
            private readonly string _artifactId;

            public ArtifactIdFragment(ScanArtifactHitTypeId artifactId)
            {
                // The id is turned into a string once here, and that string is what Value returns
                // and Equals compares.
                _artifactId = artifactId.ToString();
                Sources = new HashSet<IFragmentLocation>();
            }

            public object Value
            {
                get => _artifactId;
                // The setter ignores assignments, so code that writes Value cannot change the
                // stored id.
                set
                {
                } //Changing values not allowed
            }

            public ICollection<IFragmentLocation> Sources { get; }

            public bool Equals(Zaldaro.Artifacts.Api.Fragments.IFragment other)
            {
                // Two fragments are equal only when the other one is also an ArtifactIdFragment
                // and their id strings match. Any other fragment type is never equal.
                return !(other is ArtifactIdFragment otherFragment) ? false : Value.Equals(otherFragment.Value);
            }
        }

        #endregion
    }
}
