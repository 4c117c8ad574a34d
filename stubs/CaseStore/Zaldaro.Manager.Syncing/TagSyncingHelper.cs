// Stand-in for Zaldaro.Manager.Syncing.TagSyncingHelper, from an assembly that cannot be had here.
// Tag syncing between cases; it only carries its helpers, as nothing here syncs tags.
using System;
using Zaldaro.Manager.Helpers;

namespace Zaldaro.Manager.Syncing
{
    public class TagSyncingHelper
    {
        public TagSyncingHelper(
            ArtifactFileHitGenerator artifactFileHitGenerator,
            SourceDataPackageFetcher sourceDataPackageFetcher,
            SourceFragmentHelper sourceFragmentHelper,
            TagSyncingScanHelper tagSyncingScanHelper)
        {
            ArtifactFileHitGenerator = artifactFileHitGenerator ?? throw new ArgumentNullException(nameof(artifactFileHitGenerator));
            SourceDataPackageFetcher = sourceDataPackageFetcher ?? throw new ArgumentNullException(nameof(sourceDataPackageFetcher));
            SourceFragmentHelper = sourceFragmentHelper ?? throw new ArgumentNullException(nameof(sourceFragmentHelper));
            TagSyncingScanHelper = tagSyncingScanHelper ?? throw new ArgumentNullException(nameof(tagSyncingScanHelper));
        }

        public ArtifactFileHitGenerator ArtifactFileHitGenerator { get; }

        public SourceDataPackageFetcher SourceDataPackageFetcher { get; }

        public SourceFragmentHelper SourceFragmentHelper { get; }

        public TagSyncingScanHelper TagSyncingScanHelper { get; }
    }
}
