using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Contracts;
using Zaldaro.Data;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Logging;
using Zaldaro.Image.Categorization.Hits.New;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media;
using Zaldaro.Utilities.Batch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Model.Case.Artifacts;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.AttachmentThumbnails
{
    /// <summary>
    /// Generates a thumbnail from an attachment only when the artifact's schema has no thumbnail
    /// fragment of its own.
    /// </summary>
    public sealed class OnHitFoundWithAttachmentGenerateThumbnail : IOnArtifactHitFoundAction, IDisposable
    {
        private readonly IThumbnailGeneratorCaseWriter _thumbnailGeneratorCaseWriter;
        private readonly IMediaFragmentsExtractor _mediaFragmentExtractor;
        /// <summary>
        /// A legacy thumbnail fragment in the "Picture" category does not count as an existing
        /// thumbnail, so one is still generated.
        /// </summary>
        private readonly IReadOnlyList<string> _fragmentCategoryFriendlyIdsToIgnore = new[] { "Picture" };

        public OnHitFoundWithAttachmentGenerateThumbnail(
            IThumbnailGeneratorCaseWriter thumbnailGeneratorCaseWriter,
            IMediaFragmentsExtractor mediaFragmentExtractor)
        {
            Contract.RequireNotNull(thumbnailGeneratorCaseWriter, nameof(thumbnailGeneratorCaseWriter));

            _thumbnailGeneratorCaseWriter = thumbnailGeneratorCaseWriter;
            _mediaFragmentExtractor = mediaFragmentExtractor;
        }

        public void Dispose()
        {
            _thumbnailGeneratorCaseWriter.Dispose();
        }

        public async Task OnHitAsync(
            IArtifactMetadata artifact,
            IScanArtifactHit storedHit,
            IEnumerable<ICategorizedHitFragment> hitFragments,
            CancellationToken cancellationToken)
        {
            // Skips artifacts with no media capability, or whose schema the media extractor cannot
            // handle.
            var mediaCapability = artifact.Capabilities?.OfType<IMediaCapability>().FirstOrDefault();
            if (mediaCapability == null || _mediaFragmentExtractor.IsSchemaSupported(mediaCapability) == false)
            {
                return;
            }

            // If the artifact already has a thumbnail fragment, no need to generate it (from the attachment)
            // This is to prevent parsing/saving useless image data in the scenario where the content provider of the signature
            // has already found them and requested to save them as fragments
            //      Skip if we have the thumbnail fragment (normal category type)
            if (artifact.Schema.Fragments.Any(x => x.FragmentName.FriendlyValue == PictureSize.THUMBNAIL.FragmentName)) return;

            //      Skip if we have the legacy thumbnail fragment with a category type other than "Picture"
            if (artifact.Schema.Fragments.Any(x => x.FragmentName.FriendlyValue == PictureSize.THUMBNAIL_LEGACY.FragmentName
                                              && !_fragmentCategoryFriendlyIdsToIgnore.Contains(x.Categories.FirstOrDefault().FriendlyId)))
            {
                return;
            }

            await _thumbnailGeneratorCaseWriter.WriteThumbnailAttachmentToCase(
                    artifact,
                    storedHit,
                    hitFragments,
                    cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
