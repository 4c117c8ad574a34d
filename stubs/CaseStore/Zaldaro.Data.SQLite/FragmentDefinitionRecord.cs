// Stand-in for Zaldaro.Data.SQLite.FragmentDefinitionRecord, from an assembly that cannot be had here.
// A fragment definition row.
using System;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Data.SQLite
{
    internal sealed class FragmentDefinitionRecord : IFragmentDefinition
    {
        public FragmentDefinitionRecord(Guid fragmentDefinitionId, Guid artifactDefinitionVersionId, string name)
        {
            FragmentDefinitionId = fragmentDefinitionId;
            ArtifactDefinitionVersionId = artifactDefinitionVersionId;
            Name = name;
        }

        public Guid FragmentDefinitionId { get; }

        public Guid ArtifactDefinitionVersionId { get; }

        public string Name { get; }
    }
}
