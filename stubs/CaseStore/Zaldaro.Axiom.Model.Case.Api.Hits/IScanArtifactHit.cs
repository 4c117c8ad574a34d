// Stand-in for Zaldaro.Axiom.Model.Case.Api.Hits.IScanArtifactHit, from an assembly that cannot be had here.
// A hit as stored in the case.
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Axiom.Model.Case.Api.Hits
{
    public interface IScanArtifactHit
    {
        ScanArtifactHitTypeId HitId { get; }

        ScanTypeId ScanId { get; }
    }
}
