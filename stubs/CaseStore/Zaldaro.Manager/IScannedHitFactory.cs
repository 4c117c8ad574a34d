// Stand-in for Zaldaro.Manager.IScannedHitFactory, from an assembly that cannot be had here.
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface IScannedHitFactory
    {
        IScannedHit Create(IScan scan, IHitSource sources, IArtifactDefinitionVersion artifactVersion, bool hasDeletedSourceFile, HitType hitType, IScannedMediaCategory mediaCategory = null);
    }
}
