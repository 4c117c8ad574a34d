// Stand-in for Zaldaro.Data.IFragmentDefinitionStore, from an assembly that cannot be had here.
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Manager;

namespace Zaldaro.Data
{
    public interface IFragmentDefinitionStore
    {
        IEnumerable<IFragmentDefinition> GetByArtifactDefinitionVersion(IArtifactDefinitionVersion artifactVersion);
    }
}
