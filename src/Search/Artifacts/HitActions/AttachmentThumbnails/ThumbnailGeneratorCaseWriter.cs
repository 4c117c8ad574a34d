/*
 * Makes thumbnails for media attachments of artifact hits and writes them into the case through
 * two request batchers. WriteThumbnailAttachmentToCase takes the first media fragment of a hit and
 * makes sure the artifact version has a thumbnail fragment definition, which is queued to the
 * fragment batcher and then kept in a per-instance cache. It then renders a thumbnail and queues
 * it to the writing batcher. Each batcher's reducer runs its whole batch inside one data store
 * update bracket. A version's thumbnails are queued only once its definition is cached, so
 * definitions are always written before fragments that use them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.ApplicationSettings.Api.Settings;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Contracts;
using Zaldaro.Data;
using Zaldaro.Engine.Features.Media.Picture;
using Zaldaro.Image.Categorization.Hits.New;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media;
using Zaldaro.Utilities.Batch;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.AttachmentThumbnails
{
    public sealed class ThumbnailGeneratorCaseWriter : IThumbnailGeneratorCaseWriter
    {
        private readonly IDataStore _dataStore;
        private readonly IHitManager _hitManager;

        private readonly IMediaFragmentsExtractor _mediaFragmentExtractor;
        private readonly IArtifactVersionCache _artifactVersionCache;
        private readonly IFragmentStreamExtractor _fragmentStreamExtractor;
        private readonly ICaseAttachmentManager _caseAttachmentManager;
        private readonly ICaseAttachmentContentManager _caseAttachmentContentManager;
        private readonly IKeywordSearchTermManager _keywordSearchTermManager;
        private readonly IArtifactDefinitionManager _artifactDefinitionManager;
        /// <summary>
        /// Maps each artifact version to its thumbnail fragment definition; it is also the lock
        /// that serializes creating definitions in AddFragmentDefitionToCase.
        /// </summary>
        private readonly ConcurrentDictionary<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IFragmentDefinition> _fragmentDefinitionCache;
        private readonly IThumbnailFeature _thumbnailFeature;
        private readonly ILogger _logger;
        /// <summary>
        /// Each request carries the artifact version, the stored hit, the thumbnail MIME type and
        /// the thumbnail stream, in that order, and is written by WriteWithinTransactionReducer.
        /// </summary>
        private readonly IRequestBatcher<Tuple<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IScanArtifactHit, string, Stream>, int> _writingBatcher;
        /// <summary>
        /// Each request carries artifact metadata and its case version, and is handled by
        /// WriteFragmentDefinitionToArtifactReducer.
        /// </summary>
        private readonly IRequestBatcher<Tuple<global::Zaldaro.Artifacts.Api.Metadata.IArtifactMetadata, global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion>, int> _fragmentBatcher;

        public ThumbnailGeneratorCaseWriter(
            IDataStore dataStore,
            IHitManager hitManager,
            IArtifactDefinitionManager artifactDefinitionManager,
            IMediaFragmentsExtractor mediaFragmentExtractor,
            IArtifactVersionCache artifactVersionCache,
            IFragmentStreamExtractor fragmentStreamExtractor,
            ICaseAttachmentManager caseAttachmentManager,
            ICaseAttachmentContentManager caseAttachmentContentManager,
            IKeywordSearchTermManager keywordSearchTermManager,
            IThumbnailFeature thumbnailFeature,
            IRequestBatcherFactory requestBatcherFactory,
            TimeSpan batchDelay,
            int batchThreshold,
            ILogger logger)
        {
            Contract.RequireNotNull(dataStore, nameof(dataStore));
            Contract.RequireNotNull(hitManager, nameof(hitManager));
            Contract.RequireNotNull(artifactDefinitionManager, nameof(artifactDefinitionManager));
            Contract.RequireNotNull(mediaFragmentExtractor, nameof(mediaFragmentExtractor));
            Contract.RequireNotNull(artifactVersionCache, nameof(artifactVersionCache));
            Contract.RequireNotNull(fragmentStreamExtractor, nameof(fragmentStreamExtractor));
            Contract.RequireNotNull(caseAttachmentManager, nameof(caseAttachmentManager));
            Contract.RequireNotNull(caseAttachmentContentManager, nameof(caseAttachmentContentManager));
            Contract.RequireNotNull(keywordSearchTermManager, nameof(keywordSearchTermManager));
            Contract.RequireNotNull(thumbnailFeature, nameof(thumbnailFeature));
            Contract.RequireNotNull(requestBatcherFactory, nameof(requestBatcherFactory));
            Contract.RequireNotNull(logger, nameof(logger));
            _dataStore = dataStore;
            _hitManager = hitManager;
            _artifactDefinitionManager = artifactDefinitionManager;
            _mediaFragmentExtractor = mediaFragmentExtractor;
            _artifactVersionCache = artifactVersionCache;
            _caseAttachmentManager = caseAttachmentManager;
            _caseAttachmentContentManager = caseAttachmentContentManager;
            _keywordSearchTermManager = keywordSearchTermManager;
            _fragmentStreamExtractor = fragmentStreamExtractor;
            _fragmentDefinitionCache = new ConcurrentDictionary<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IFragmentDefinition>();
            _thumbnailFeature = thumbnailFeature;
            _logger = logger;

            // Both batchers use the same delay and threshold, and each reduces a batch through one
            // of the private reducers below.
            _writingBatcher = requestBatcherFactory.Create<Tuple<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IScanArtifactHit, string, Stream>, int>(batchDelay, batchThreshold, new BatchReduction<Tuple<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IScanArtifactHit, string, Stream>, int>(WriteWithinTransactionReducer));
            _fragmentBatcher = requestBatcherFactory.Create<Tuple<global::Zaldaro.Artifacts.Api.Metadata.IArtifactMetadata, global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion>, int>(batchDelay, batchThreshold, new BatchReduction<Tuple<global::Zaldaro.Artifacts.Api.Metadata.IArtifactMetadata, global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion>, int>(WriteFragmentDefinitionToArtifactReducer));
        }

        public async Task WriteThumbnailAttachmentToCase(global::Zaldaro.Artifacts.Api.Metadata.IArtifactMetadata artifact, IScanArtifactHit storedHit, IEnumerable<ICategorizedHitFragment> hitFragments, CancellationToken cancellationToken)
        {
            // The first IMediaCapability of the artifact is used, and it may be null; only the
            // first extracted fragment with its MIME type is used.
            IEnumerable<Tuple<ICategorizedHitFragment, string>> extractedMediaFragments = _mediaFragmentExtractor.GetFragmentsWithMimeTypes(artifact.Capabilities?.OfType<IMediaCapability>().FirstOrDefault(), hitFragments);
            Tuple<ICategorizedHitFragment, string> findExnAttachmentFragment = extractedMediaFragments.FirstOrDefault();

            // With no media fragment, or no case version for the artifact, the method returns
            // without writing anything.
            if (findExnAttachmentFragment != null && _artifactVersionCache.GetCaseArtifactVersion(artifact, out global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion artifactVersion))
            {
                // This request sits outside the try below, so its exceptions, including
                // cancellation, reach the caller.
                if (!_fragmentDefinitionCache.TryGetValue(artifactVersion, out IFragmentDefinition _))
                {
                    await _fragmentBatcher.AddRequest(new Tuple<global::Zaldaro.Artifacts.Api.Metadata.IArtifactMetadata, global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion>(artifact, artifactVersion), cancellationToken).ConfigureAwait(false);
                }

                // The cache is checked again after the await; if the definition is still missing,
                // no thumbnail is queued for this hit.
                if (_fragmentDefinitionCache.TryGetValue(artifactVersion, out IFragmentDefinition _))
                {
                    try
                    {
                        // A fragment already backed by a temp file is read from that file;
                        // otherwise its stream is extracted from the fragment.
                        using (Stream stream = findExnAttachmentFragment.Item1.TryGetValue(out global::Zaldaro.Artifacts.Api.TempFiles.ITempFile tempFile) ? tempFile.Open(FileAccess.Read) : _fragmentStreamExtractor.GetFragmentStream(findExnAttachmentFragment.Item1))
                        using (ThumbnailPicture thumbnailPicture = _thumbnailFeature.GenerateThumbnail(stream, findExnAttachmentFragment.Item2))
                        {
                            Tuple<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IScanArtifactHit, string, Stream> batchRequest = new Tuple<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IScanArtifactHit, string, Stream>(
                                artifactVersion,
                                storedHit,
                                thumbnailPicture.MimeType,
                                thumbnailPicture.ThumbnailStream);
                            // Only the thumbnail's MIME type and stream are queued, not the source
                            // fragment's type.
                            await _writingBatcher.AddRequest(batchRequest, cancellationToken).ConfigureAwait(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn("Failed to create thumbnail", ex);
                    }
                }

            }
        }

        /// <summary>
        /// Both batchers are disposed; the definition cache needs no cleanup.
        /// </summary>
        public void Dispose()
        {
            _writingBatcher.Dispose();
            _fragmentBatcher.Dispose();
        }

        private Task<int> WriteWithinTransactionReducer(IEnumerable<Tuple<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IScanArtifactHit, string, Stream>> artifactAttachmentFragments, CancellationToken cancellationToken)
        {
            // The whole batch shares one update bracket, and the finally block always ends it,
            // even when AddHitFragment throws partway through.
            _dataStore.BeginUpdate();

            try
            {
                foreach (Tuple<global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, IScanArtifactHit, string, Stream> artifactAttachmentFragment in artifactAttachmentFragments)
                {
                    var caseArtifactVersion = artifactAttachmentFragment.Item1;
                    var storedHit = artifactAttachmentFragment.Item2;
                    var mimeType = artifactAttachmentFragment.Item3;
                    var stream = artifactAttachmentFragment.Item4;

                    // The thumbnail MIME type is passed twice, and every fragment is stored under
                    // the thumbnail fragment name.
                    _hitManager.AddHitFragment(
                        storedHit,
                        caseArtifactVersion,
                        PictureSize.THUMBNAIL.FragmentName,
                        mimeType,
                        stream,
                        mimeType,
                        _caseAttachmentManager,
                        _caseAttachmentContentManager,
                        _keywordSearchTermManager
                    );
                }
            }
            finally
            {
                _dataStore.EndUpdate();
            }
            // Always reports 0 and never reads the cancellation token, so a batch that has started
            // writing is finished.
            return Task.FromResult(0);
        }


        /// <summary>
        /// Writes the attachment fragment definition to the artifact
        /// </summary>
        private Task<int> WriteFragmentDefinitionToArtifactReducer(IEnumerable<Tuple<global::Zaldaro.Artifacts.Api.Metadata.IArtifactMetadata, global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion>> artifactInfos, CancellationToken cancellationToken)
        {
            _dataStore.BeginUpdate();

           try
            {
                foreach (var artifactInfo in artifactInfos)
                {
                    var artifact = artifactInfo.Item1;
                    var artifactVersion = artifactInfo.Item2;

                    // Cancellation is checked before each item and again after the loop, and the
                    // finally block still ends the update bracket.
                    cancellationToken.ThrowIfCancellationRequested();
                    // Versions already cached are skipped, so a version that appears twice in one
                    // batch creates its definition only once.
                    if (!_fragmentDefinitionCache.TryGetValue(artifactVersion, out _))
                    {
                        // The lock serializes creation across concurrent batches; the callee
                        // checks the cache again inside it.
                        lock (_fragmentDefinitionCache)
                        {
                            AddFragmentDefitionToCase(artifactVersion, artifact, cancellationToken);
                        }
                    }
                }
                cancellationToken.ThrowIfCancellationRequested();
            }
            finally
            {
                _dataStore.EndUpdate();
            }
            return Task.FromResult(0);
        }

        private void AddFragmentDefitionToCase(global::Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion artifactVersion, global::Zaldaro.Artifacts.Api.Metadata.IArtifactMetadata artifact, CancellationToken cancellationToken)
        {
            // Second check under the lock: another batch may have cached this version between the
            // outer check and taking the lock.
            if (_fragmentDefinitionCache.TryGetValue(artifactVersion, out _))
            {
                return;
            }

            // The GUID is built from the thumbnail name, " + " and the artifact's friendly name,
            // so the same artifact name always gets the same fragment name GUID.
            var fragmentName = new SimpleFragmentName(PictureSize.THUMBNAIL.FragmentName, DeterministicGuidFactory.Create(PictureSize.THUMBNAIL.FragmentName + " + " + artifact.Descriptor.Name.FriendlyValue));
            var fragmentDescriptor = new SimpleFragmentDescriptor(fragmentName, new List<global::Zaldaro.Artifacts.Api.Metadata.FieldCategoryId> { EngineFieldCategories.Image }, global::Zaldaro.Artifacts.Api.Metadata.Enums.FieldType.Filetype);

            // The descriptor has a single Image category, so this is its friendly id; "None" is
            // used only if that id is null.
            var id = fragmentDescriptor.Categories.FirstOrDefault().FriendlyId ?? "None";
            var cfcEnumId = DeterministicGuidFactory.Create(id + fragmentDescriptor.Type.ToString());
            // Deterministic, so a definition created earlier for this artifact name and descriptor
            // is found below instead of being added again.
            var fragmentGuid = DeterministicGuidFactory.Create(artifact.Descriptor.Name.FriendlyValue, fragmentDescriptor);

            cancellationToken.ThrowIfCancellationRequested();
            // Definitions already stored for this version are searched first, and a new one is
            // added only when none has the computed id.
            var fragmentDefinitions = _dataStore.FragmentDefinition.GetByArtifactDefinitionVersion(artifactVersion).ToList();
            var fragmentDefinition = fragmentDefinitions.FirstOrDefault(x => x.FragmentDefinitionId == fragmentGuid);
            if (fragmentDefinition == null)
            {
                fragmentDefinition = _artifactDefinitionManager.AddFragmentDefinition(
                    fragmentGuid,
                    artifactVersion,
                    fragmentName.FriendlyValue,
                    0,
                    0,
                    fragmentDescriptor.Priority.AsFragmentPriority(),
                    fragmentDescriptor.Type.AsCaseDataType());
            }

            cancellationToken.ThrowIfCancellationRequested();
            // The content type row for this category and type is inserted only if it is not
            // already linked to the definition.
            if (!_artifactDefinitionManager.FragmentCategorizationExists(fragmentDefinition, cfcEnumId))
            {
                _artifactDefinitionManager.InsertFragmentContentType(
                    fragmentDefinition,
                    cfcEnumId,
                    id
                );
            }
            // The version is cached only after the definition and its content type exist, so a
            // cache hit always means both rows are present.
            _fragmentDefinitionCache.TryAdd(artifactVersion, fragmentDefinition);
            // After the new definition is cached, the hit manager's cached entry for this artifact
            // version is cleared.
            _hitManager.ClearArtifactFromFragmentDefinitionCache(artifactVersion);
        }
    }
}
