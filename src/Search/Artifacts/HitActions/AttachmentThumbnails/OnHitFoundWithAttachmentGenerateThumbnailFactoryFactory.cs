/*
 * Holds a text extractor provider factory and a thumbnail feature, and pairs them with per-scan
 * settings to make OnHitFoundWithAttachmentGenerateThumbnailFactory instances. Each Create call
 * returns a new factory that shares these two objects. The factory in turn checks every argument
 * for null when it is built.
 */
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Features.Media.Picture;
using Zaldaro.Logging;
using Zaldaro.Manager.Attachments;
using Zaldaro.Utilities.Batch;
using System;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.AttachmentThumbnails
{
    public sealed class OnHitFoundWithAttachmentGenerateThumbnailFactoryFactory : IOnArtifactHitFoundActionFactoryFactory
    {
        /// <summary>
        /// The two dependencies fixed for the whole lifetime of this object; every factory it
        /// creates receives these same instances.
        /// </summary>
        private readonly ITextExtractorProviderFactory _textExtractorProviderFactory;
        private readonly IThumbnailFeature _thumbnailFeature;

        public OnHitFoundWithAttachmentGenerateThumbnailFactoryFactory(
            ITextExtractorProviderFactory textExtractorProviderFactory,
            IThumbnailFeature thumbnailFeature)
        {
            _textExtractorProviderFactory = textExtractorProviderFactory;
            _thumbnailFeature = thumbnailFeature;
        }

        /// <summary>
        /// Passes the per-call attachment, batching and logging arguments straight through, adding
        /// the two held dependencies in the places the factory constructor expects.
        /// </summary>
        public IOnArtifactHitFoundActionFactory Create(
            IArtifactVersionCacheFactory artifactVersionCacheFactory,
            ICaseAttachmentManagerConfiguration caseAttachmentManagerConfig,
            ICaseAttachmentManagerFactory caseAttachmentManagerFactory,
            ICaseAttachmentContentManagerFactory caseAttachmentContentManagerFactory,
            IRequestBatcherFactory requestBatcherFactory,
            TimeSpan writingBatchDelay,
            int writingBatchInputCountThreshold,
            ILogger logger)
        {
            return new OnHitFoundWithAttachmentGenerateThumbnailFactory(
                artifactVersionCacheFactory,
                caseAttachmentManagerConfig,
                caseAttachmentManagerFactory,
                caseAttachmentContentManagerFactory,
                _textExtractorProviderFactory,
                requestBatcherFactory,
                writingBatchDelay,
                writingBatchInputCountThreshold,
                _thumbnailFeature,
                logger);
        }
    }
}
