// Stand-in for Zaldaro.Manager.IScannedHit, from an assembly that cannot be had here.
// A hit as it is about to be written to the case.
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface IScannedHit
    {
        IScan Scan { get; }

        IHitSource Sources { get; }

        IArtifactDefinitionVersion ArtifactDefinitionVersion { get; }

        IReadOnlyList<IScannedHitFragment> HitFragments { get; }

        bool HasDeletedSourceFile { get; }

        HitType HitType { get; }

        IScannedMediaCategory MediaCategory { get; }
    }
}
