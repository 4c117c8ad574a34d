/*
 * Builds, for each manager provider and data store, a hit action that writes thumbnails taken from
 * media attachments into the case. The constructor keeps the shared settings and the factories for
 * attachment managers, content managers, text extractors and version caches. Each Create call
 * turns these into a fresh ThumbnailGeneratorCaseWriter that is bound to the given data store and
 * managers. It wraps that writer in an OnHitFoundWithAttachmentGenerateThumbnail. The returned
 * action disposes the writer, so the caller owns that lifetime through the action.
 */
using System;
using System.Linq;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Features.Media.Picture;
using Zaldaro.Logging;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media;
using Zaldaro.Utilities.Batch;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.AttachmentThumbnails
{
    public class OnHitFoundWithAttachmentGenerateThumbnailFactory : IOnArtifactHitFoundActionFactory
    {
        /// <summary>
        /// Batching settings handed unchanged to every writer this factory builds; they set how
        /// long and how many inputs a write batch may collect before it is flushed.
        /// </summary>
        private readonly IRequestBatcherFactory _requestBatcherFactory;
        private readonly TimeSpan _writingBatchDelay;
        private readonly int _writingBatchInputCountThreshold;
        private readonly IThumbnailFeature _thumbnailFeature;
        private readonly ILogger _logger;

        /// <summary>
        /// Factories invoked inside Create, so each action gets its own version cache, attachment
        /// manager, content manager and text extractor provider instead of sharing one across data
        /// stores.
        /// </summary>
        private readonly IArtifactVersionCacheFactory _artifactVersionCacheFactory;
        private readonly ICaseAttachmentManagerConfiguration _caseAttachmentManagerConfig;
        private readonly ICaseAttachmentContentManagerFactory _caseAttachmentContentManagerFactory;
        private readonly ICaseAttachmentManagerFactory _caseAttachmentManagerFactory;
        private readonly ITextExtractorProviderFactory _textExtractorProviderFactory;

        public OnHitFoundWithAttachmentGenerateThumbnailFactory(
            IArtifactVersionCacheFactory artifactVersionCacheFactory,
            ICaseAttachmentManagerConfiguration caseAttachmentManagerConfig,
            ICaseAttachmentManagerFactory caseAttachmentManagerFactory,
            ICaseAttachmentContentManagerFactory caseAttachmentContentManagerFactory,
            ITextExtractorProviderFactory textExtractorProviderFactory,
            IRequestBatcherFactory requestBatcherFactory,
            TimeSpan writingBatchDelay,
            int writingBatchInputCountThreshold,
            IThumbnailFeature thumbnailFeature,
            ILogger logger)
        {
            // All eight reference arguments are checked here, so Create can call them without
            // checks; the batch delay and count are value types and are stored as given.
            Contract.RequireNotNull(artifactVersionCacheFactory, nameof(artifactVersionCacheFactory));
            Contract.RequireNotNull(caseAttachmentManagerConfig, nameof(caseAttachmentManagerConfig));
            Contract.RequireNotNull(caseAttachmentManagerFactory, nameof(caseAttachmentManagerFactory));
            Contract.RequireNotNull(caseAttachmentContentManagerFactory, nameof(caseAttachmentContentManagerFactory));
            Contract.RequireNotNull(textExtractorProviderFactory, nameof(textExtractorProviderFactory));
            Contract.RequireNotNull(requestBatcherFactory, nameof(requestBatcherFactory));
            Contract.RequireNotNull(thumbnailFeature, nameof(thumbnailFeature));
            Contract.RequireNotNull(logger, nameof(logger));

            _requestBatcherFactory = requestBatcherFactory;
            _writingBatchDelay = writingBatchDelay;
            _writingBatchInputCountThreshold = writingBatchInputCountThreshold;
            _thumbnailFeature = thumbnailFeature;
            _logger = logger;

            _artifactVersionCacheFactory = artifactVersionCacheFactory;
            _caseAttachmentManagerConfig = caseAttachmentManagerConfig;
            _caseAttachmentManagerFactory = caseAttachmentManagerFactory;
            _caseAttachmentContentManagerFactory = caseAttachmentContentManagerFactory;
            _textExtractorProviderFactory = textExtractorProviderFactory;
        }

        /// <summary>
        /// Every call builds new extractors and managers for this data store; nothing created here
        /// is cached or shared between the actions it returns.
        /// </summary>
        public IOnArtifactHitFoundAction Create(
            Zaldaro.Manager.IManagerProvider managerProvider,
            Zaldaro.Data.IDataStore dataStore)
        {
            // One FragmentStreamExtractor feeds both the MediaFragmentsExtractor and the writer,
            // so fragment streams are read the same way on both paths.
            var fragmentExtractor = new FragmentStreamExtractor();
            var mediaExtractor = new MediaFragmentsExtractor(fragmentExtractor);

            // The attachment manager is built for the first case returned by
            // managerProvider.Case.GetAll(); if that sequence is empty, First throws and no action
            // is created.
            var thumbnailGeneratorCaseWriter =
                new ThumbnailGeneratorCaseWriter(
                    dataStore,
                    managerProvider.Hit,
                    managerProvider.Artifact,
                    mediaExtractor,
                    _artifactVersionCacheFactory.Create(dataStore, managerProvider),
                    fragmentExtractor,
                    _caseAttachmentManagerFactory.Create(
                            dataStore,
                            managerProvider.Case.GetAll().First(),
                            _caseAttachmentManagerConfig),
                    _caseAttachmentContentManagerFactory.Create(
                        dataStore,
                        _textExtractorProviderFactory.Create(),
                        managerProvider.KeywordSearchTerm),
                    managerProvider.KeywordSearchTerm,
                    _thumbnailFeature,
                    _requestBatcherFactory,
                    _writingBatchDelay,
                    _writingBatchInputCountThreshold,
                    _logger);

            // The same mediaExtractor goes to the action, which uses it to check schema support
            // before calling the writer.
            return new OnHitFoundWithAttachmentGenerateThumbnail(
                thumbnailGeneratorCaseWriter,
                mediaExtractor);
        }
    }
}
