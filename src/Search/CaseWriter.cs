/*
 * Builds and holds the two writers a scan uses, one for sources and one for artifacts, out of the
 * injected case services, and drives the scan's life in the case. A caller raises StartScan,
 * writes through SourceWriter and ArtifactWriter, then ends with CompleteScan or CancelScan, and
 * finally disposes. The Scan property is the shared state across these steps: each lifecycle call
 * replaces it with the object returned by the scan manager. StartScan also makes sure a case tag
 * exists for every hash category before the scan starts. Dispose removes extensionless files from
 * the top of the case folder and then disposes both writers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Zaldaro.Analytics;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Common.Api.CaseWriting;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Contracts;
using Zaldaro.Data;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Common.Search.Artifacts.Deduping;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.Search.Sources.Legacy;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.Features;
using Zaldaro.FileHashing;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Keywords;
using Zaldaro.Utilities.DateTimeFormat;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Common.Search
{
	public sealed class CaseWriter : ICaseWriter, IDisposable
	{
		private readonly ILogger _logger;
		private readonly IEngineTelemetryManager _engineTelemetryManager;

		/// <summary>
		/// Forwards every argument to the full constructor, passing null for the search
		/// information, so the artifact writer built from this overload receives no
		/// ISearchInformation.
		/// </summary>
		internal CaseWriter(
			ILogger logger,
			IDataStore caseDataStore,
			IManagerProvider managerProvider,
			ICaseInfo caseInfo,
			IScan scan,
			ICaseAttachmentManagerConfiguration configuration,
			ICaseAttachmentManager caseAttachmentManager,
			ICaseAttachmentContentManagerFactory caseAttachmentContentManagerFactory,
			ISourcePathProvider sourcePathProvider,
			IFeatureManager featureManager,
			ITempFileManager tempFileManager,
			IAccessibilityWriter accessibilityWriter,
			IReadOnlyCollection<ISourceNameSanitizer> sourceNameSanitizers,
			IHashFileManager categorizeFilesHashImporter,
			IHitConverter hitConverter,
			ISharedEngineHitsCollection sharedHitsCollection,
			IContentHasher contentHasher,
			IOnHitFoundActionsController onHitFoundActionsController,
			ITextExtractorProviderFactory textExtractorProviderFactory,
			int preferredNumberOfThreads,
			IRootSourceLocationFactory rootSourceLocationFactory,
			IRootSourceFactory rootSourceFactory,
			ILocationToSourceConverter locationToSourceConverter,
			IScanStateManager scanStateManager,
			ISourcePathSanitizer sourcePathSanitizer,
			IFragmentSourceHelper fragmentSourceHelper,
			IEngineTelemetryManager engineTelemetryManager,
			IDiscUtilsSourceAttributeConverter attributeConverter,
			IDedupingIdentifierGenerator dedupingIdentifierGenerator,
			IArtifactVersionCache artifactVersionCache,
			IWorkerThreadFactory workerThreadFactory,
			ISourceKeyGenerator sourceKeyGenerator,
			IDateTimeFormatter dateTimeFormatter) : this(logger, caseDataStore, managerProvider, caseInfo, scan,
			configuration, caseAttachmentManager, caseAttachmentContentManagerFactory, sourcePathProvider,
			featureManager, tempFileManager, accessibilityWriter, sourceNameSanitizers, categorizeFilesHashImporter,
			hitConverter, sharedHitsCollection, contentHasher, onHitFoundActionsController, textExtractorProviderFactory,
			preferredNumberOfThreads, rootSourceLocationFactory, rootSourceFactory, locationToSourceConverter,
			scanStateManager, sourcePathSanitizer, fragmentSourceHelper, engineTelemetryManager,
			attributeConverter, dedupingIdentifierGenerator, artifactVersionCache, workerThreadFactory, null,
			sourceKeyGenerator, dateTimeFormatter)
		{
		}

		internal CaseWriter(
			ILogger logger,
			IDataStore caseDataStore,
			IManagerProvider managerProvider,
			ICaseInfo caseInfo,
			IScan scan,
			ICaseAttachmentManagerConfiguration configuration,
			ICaseAttachmentManager caseAttachmentManager,
			ICaseAttachmentContentManagerFactory caseAttachmentContentManagerFactory,
			ISourcePathProvider sourcePathProvider,
			IFeatureManager featureManager,
			ITempFileManager tempFileManager,
			IAccessibilityWriter accessibilityWriter,
			IReadOnlyCollection<ISourceNameSanitizer> sourceNameSanitizers,
			IHashFileManager categorizeFilesHashImporter,
			IHitConverter hitConverter,
			ISharedEngineHitsCollection sharedHitsCollection,
			IContentHasher contentHasher,
			IOnHitFoundActionsController onHitFoundActionsController,
			ITextExtractorProviderFactory textExtractorProviderFactory,
			int preferredNumberOfThreads,
			IRootSourceLocationFactory rootSourceLocationFactory,
			IRootSourceFactory rootSourceFactory,
			ILocationToSourceConverter locationToSourceConverter,
			IScanStateManager scanStateManager,
			ISourcePathSanitizer sourcePathSanitizer,
			IFragmentSourceHelper fragmentSourceHelper,
			IEngineTelemetryManager engineTelemetryManager,
			IDiscUtilsSourceAttributeConverter attributeConverter,
			IDedupingIdentifierGenerator dedupingIdentifierGenerator,
			IArtifactVersionCache artifactVersionCache,
			IWorkerThreadFactory workerThreadFactory,
			ISearchInformation searchInformation,
			ISourceKeyGenerator sourceKeyGenerator,
			IDateTimeFormatter dateTimeFormatter)
		{
			// Only the dependencies checked here are rejected when null; logger, caseDataStore,
			// managerProvider, scan and the others pass through unchecked.
			Contract.RequireNotNull(caseAttachmentManager, nameof(caseAttachmentManager));
			Contract.RequireNotNull(categorizeFilesHashImporter, nameof(categorizeFilesHashImporter));
			Contract.RequireNotNull(hitConverter, nameof(hitConverter));
			Contract.RequireNotNull(sharedHitsCollection, nameof(sharedHitsCollection));
			Contract.RequireNotNull(contentHasher, nameof(contentHasher));
			Contract.RequireNotNull(onHitFoundActionsController, nameof(onHitFoundActionsController));
			Contract.RequireNotNull(textExtractorProviderFactory, nameof(textExtractorProviderFactory));
			Contract.RequireNotNull(rootSourceLocationFactory, nameof(rootSourceLocationFactory));
			Contract.RequireNotNull(rootSourceFactory, nameof(rootSourceFactory));
			Contract.RequireNotNull(locationToSourceConverter, nameof(locationToSourceConverter));
			Contract.RequireNotNull(sourcePathSanitizer, nameof(sourcePathSanitizer));
			Contract.RequireNotNull(fragmentSourceHelper, nameof(fragmentSourceHelper));
			Contract.RequireNotNull(attributeConverter, nameof(attributeConverter));
			Contract.RequireNotNull(dedupingIdentifierGenerator, nameof(dedupingIdentifierGenerator));
			Contract.RequireNotNull(artifactVersionCache, nameof(artifactVersionCache));
			Contract.RequireNotNull(workerThreadFactory, nameof(workerThreadFactory));
			Contract.RequireNotNull(sourceKeyGenerator, nameof(sourceKeyGenerator));
			Contract.RequireNotNull(dateTimeFormatter, nameof(dateTimeFormatter));
			_logger = logger;
			_engineTelemetryManager = engineTelemetryManager;
			FilesWithHashImporter = categorizeFilesHashImporter;
			SourceKeyGenerator = sourceKeyGenerator;

			// The same lock object goes to both the legacy writer and the CaseSourceWriter, so any
			// synchronization they do on it is shared between the two.
			var contentSynchronizer = new object();
			var legacySourceWriter = new LegacyCaseSourceWriter(
				contentSynchronizer,
				managerProvider,
				caseDataStore,
				sourceKeyGenerator,
				sourcePathProvider,
				featureManager,
				accessibilityWriter,
				sourceNameSanitizers,
				contentHasher,
				sourcePathSanitizer,
				attributeConverter);
			// Wraps the same content hasher and name sanitizers given to the legacy writer in
			// their own SourceHashCreator and SourceSanitizer.
			var sourceCreator = new SourceCreator(
				managerProvider,
				sourcePathProvider,
				new SourceHashCreator(contentHasher, logger),
				new SourceSanitizer(sourceNameSanitizers),
				accessibilityWriter,
				attributeConverter);

			// SourceWriter is composed from the legacy writer and the source creator built just
			// above, so both must exist before this point.
			SourceWriter = new CaseSourceWriter(
				contentSynchronizer,
				logger,
				managerProvider,
				caseDataStore,
				caseInfo,
				scan,
				sourceKeyGenerator,
				sourcePathProvider,
				accessibilityWriter,
				sourceNameSanitizers,
				contentHasher,
				rootSourceLocationFactory,
				rootSourceFactory,
				locationToSourceConverter,
				sourcePathSanitizer,
				legacySourceWriter,
				sourceCreator);

			// Deduplication knows only these two unallocated-space capabilities; supporting
			// another file system's unallocated space means adding it to this list.
			var dedupingCapabilities = new List<IEngineDedupingCapability> {
				new NtfsUnallocatedDedupingCapability(),
				new FatUnallocatedDedupingCapability()
			};
			var caseHitDeduplicator = new CaseHitDeduplicator(dedupingCapabilities, managerProvider);

			// Receives the searchInformation argument as is, which is null when the shorter
			// constructor was used.
			ArtifactWriter = new CaseArtifactWriter(
				caseDataStore,
				managerProvider,
				caseInfo,
				scan,
				caseAttachmentManager,
				caseAttachmentContentManagerFactory,
				featureManager,
				tempFileManager,
				hitConverter,
				sharedHitsCollection,
				textExtractorProviderFactory,
				onHitFoundActionsController,
				preferredNumberOfThreads,
				scanStateManager,
				fragmentSourceHelper,
				logger,
				engineTelemetryManager,
				caseHitDeduplicator,
				artifactVersionCache,
				workerThreadFactory,
				searchInformation);

			// The writers above were given the scan passed in at construction; later replacements
			// of the Scan property are not pushed to them from this class.
			ManagerProvider = managerProvider;
			Scan = scan;
			CaseInfo = caseInfo;
			CaseDataStore = caseDataStore;
			AttachmentsConfiguration = configuration;
		}

		public event EventHandler<CaseWritingStartedEventArgs> CaseWriterScanStarting;

		public ICaseSourceWriter SourceWriter { get; }
		public ICaseArtifactWriter ArtifactWriter { get; }
		public IManagerProvider ManagerProvider { get; }
		public IHashFileManager FilesWithHashImporter { get; }

		/// <summary>
		/// Has a public setter and is reassigned by StartScan, CompleteScan and CancelScan with
		/// whatever the scan manager returns.
		/// </summary>
		public IScan Scan { get; set; }
		public ICaseInfo CaseInfo { get; }
		public IDataStore CaseDataStore { get; }
		public ICaseAttachmentManagerConfiguration AttachmentsConfiguration { get; }
		public ISourceKeyGenerator SourceKeyGenerator { get; }

		/// <summary>
		/// Any exception from reading the CaseFolder setting, listing the folder or deleting a file
		/// is swallowed, so cleanup can stop partway; the finally block still disposes the writers.
		/// </summary>
		public void Dispose()
		{
			try
			{
				var caseFolderPath = AttachmentsConfiguration.Values["CaseFolder"];

				// Only the folder's top level is searched, and a file counts when
				// Path.GetExtension returns empty: a file named "trace" is deleted, while
				// "trace.log" and anything in subfolders are kept.
				var loggerFiles = Directory.GetFiles(caseFolderPath, "*", SearchOption.TopDirectoryOnly)
					.Where(file => string.IsNullOrEmpty(Path.GetExtension(file)));

				foreach (var file in loggerFiles)
				{
					File.Delete(file);
				}
			}
			catch
			{
				// Ignore failure as it isn't critical
			}
			finally
			{
				Dispose(true);
			}
		}

		/// <summary>
		/// The stopwatch times only FinalizeDataStore, so finalizeDuration excludes the
		/// EndScanWithStatus call. If finalizing throws, the scan is never ended and Scan keeps its
		/// old value.
		/// </summary>
		public void CompleteScan(DateTime endTime, ScanStatus scanStatus, out TimeSpan finalizeDuration)
		{
			var sw = Stopwatch.StartNew();
			CaseDataStore.FinalizeDataStore();
			sw.Stop();
			finalizeDuration = sw.Elapsed;
			Scan = ManagerProvider.Scan.EndScanWithStatus(Scan, endTime, scanStatus);
		}

		/// <summary>
		/// Follows the same order as CompleteScan, finalizing the store before ending the scan, but
		/// without timing and always with the Canceled status.
		/// </summary>
		public void CancelScan(DateTime endTime)
		{
			CaseDataStore.FinalizeDataStore();
			Scan = ManagerProvider.Scan.EndScanWithStatus(Scan, endTime, ScanStatus.Canceled);
		}

		/// <summary>
		/// The event fires first, so subscribers see the hash importer before any tags are checked
		/// or created and before the scan is marked started.
		/// </summary>
		public void StartScan(DateTime startTime)
		{
			OnCaseWriterScanStarting();

			foreach (var tag in FilesWithHashImporter.GetCategories())
			{
				// A blank or whitespace category aborts StartScan after logging and telemetry, so
				// the scan is never started; tags already created for earlier categories in the
				// loop stay in the case.
				if (string.IsNullOrWhiteSpace(tag))
				{
					_logger?.Fatal("Tag name cannot be empty.");
					_engineTelemetryManager.NotifyProblem("CaseWriter", "HashTag", "Tag name is empty", string.Empty, string.Empty);
					throw new ArgumentException("Tag name cannot be empty.");
				}

				// Existing tags are reused by name; only missing ones are created, so repeated
				// StartScan calls add no duplicates.
				if (ManagerProvider.Tag.GetTagByName(CaseInfo, tag) == null)
				{
					ManagerProvider.Tag.CreateTagForCase(CaseInfo, tag, $"File Categorization: {tag}", Color.Orange, TagType.CustomMulti);
				}
			}

			// Runs only after every category has a tag, replacing Scan with the started scan
			// returned by the manager.
			Scan = ManagerProvider.Scan.StartScan(Scan, startTime);
		}

		/// <summary>
		/// Copies the current CaseInfo and Scan onto the caller's object; called after StartScan,
		/// it hands over the started scan rather than the one given at construction.
		/// </summary>
		public void UpdateSearchInfo(ISearchInformation searchInfo)
		{
			searchInfo.CaseInfo = CaseInfo;
			searchInfo.Scan = Scan;
		}

		/// <summary>
		/// Returns true when there is nothing to set up; otherwise each keyword becomes a
		/// RegularExpression or Literal term with its file name and encodings.
		/// </summary>
		public bool TrySetupKeywordSearchTerms(IEnumerable<IKeyword> keywords)
		{
			if (keywords == null || ArtifactWriter == null)
			{
				return true;
			}

			foreach (var key in keywords)
			{
				try
				{
					// Terms are created one at a time, so a failure leaves earlier ones in place:
					// for keywords a, b, c where b throws, a is created, c is never tried, and the
					// method returns false.
					ArtifactWriter.CreateKeywordSearchTerm(
						key.Regex ? KeywordSearchAlertTermType.RegularExpression : KeywordSearchAlertTermType.Literal,
						key.Value,
						key.Filename,
						key.EncodingTypes.ToList());
				}
				catch (Exception ex)
				{
					Logger.Fatal("Error setup keyword searching for case file: ", ex);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Disposes the source writer before the artifact writer; if the first call throws, the
		/// artifact writer is not disposed. Nothing guards against a second call, so disposing
		/// twice disposes both writers twice.
		/// </summary>
		private void Dispose(bool disposing)
		{
			SourceWriter.Dispose();
			ArtifactWriter.Dispose();
		}

		/// <summary>
		/// Passes the hash importer in the event arguments, so handlers can read or change the
		/// categories before StartScan iterates them.
		/// </summary>
		private void OnCaseWriterScanStarting()
		{
			CaseWriterScanStarting?.Invoke(this, new CaseWritingStartedEventArgs(FilesWithHashImporter));
		}
	}
}
