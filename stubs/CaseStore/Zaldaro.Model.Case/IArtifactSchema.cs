// Stand-in for Zaldaro.Model.Case.IArtifactSchema, from an assembly that cannot be had here.
// The fragment columns of an artifact.
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.Model.Case
{
    public interface IArtifactSchema
    {
        IReadOnlyCollection<IFragmentDescriptor> Fragments { get; }
    }
}
