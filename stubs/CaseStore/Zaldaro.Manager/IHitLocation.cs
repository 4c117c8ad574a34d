// Stand-in for Zaldaro.Manager.IHitLocation, from an assembly that cannot be had here.
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Manager
{
    /// <summary>A source a stored hit was found in.</summary>
    public interface IHitLocation
    {
        ScanArtifactHitTypeId HitId { get; }

        SourceTypeId SourceId { get; }
    }
}
