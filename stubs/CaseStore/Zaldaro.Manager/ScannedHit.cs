// Stand-in for Zaldaro.Manager.ScannedHit, from an assembly that cannot be had here.
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public class ScannedHit : IScannedHit
    {
        public ScannedHit(
            IScan scan,
            IHitSource sources,
            IArtifactDefinitionVersion artifactDefinitionVersion,
            IEnumerable<IScannedHitFragment> hitFragments,
            bool hasDeletedSourceFile,
            HitType hitType,
            IScannedMediaCategory mediaCategory)
        {
            Scan = scan;
            Sources = sources;
            ArtifactDefinitionVersion = artifactDefinitionVersion;
            HitFragments = (hitFragments ?? Enumerable.Empty<IScannedHitFragment>()).ToList();
            HasDeletedSourceFile = hasDeletedSourceFile;
            HitType = hitType;
            MediaCategory = mediaCategory;
        }

        public IScan Scan { get; }

        public IHitSource Sources { get; }

        public IArtifactDefinitionVersion ArtifactDefinitionVersion { get; }

        public IReadOnlyList<IScannedHitFragment> HitFragments { get; }

        public bool HasDeletedSourceFile { get; }

        public HitType HitType { get; }

        public IScannedMediaCategory MediaCategory { get; }
    }
}
