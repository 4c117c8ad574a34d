// Stand-in for Zaldaro.Manager.IFragmentDefinition, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    /// <summary>A named fragment (field) of an artifact version, as recorded in the case.</summary>
    public interface IFragmentDefinition
    {
        Guid FragmentDefinitionId { get; }

        Guid ArtifactDefinitionVersionId { get; }

        string Name { get; }
    }
}
