// Stand-in for Zaldaro.Artifacts.Api.Fragments.IHitFragment, from an assembly that cannot be had here.
// A fragment of a hit as the case sees it.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Artifacts.Api.Fragments
{
    public interface IHitFragment : IEquatable<IHitFragment>
    {
        HitFragmentTypeId HitFragmentId { get; }

        ScanArtifactHitTypeId HitId { get; }

        bool IsNull { get; }

        Guid ArtifactDefinitionId { get; }

        Guid ArtifactDefinitionVersionId { get; }

        DataType DataType { get; }

        string Name { get; }

        T GetValue<T>();

        bool TryGetValue<T>(out T value);
    }
}
