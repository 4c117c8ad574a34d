// Stand-in for Zaldaro.Engine.Artifacts.Searching.ArtifactSchema, from an assembly that cannot be had here.
// The fragment columns of an artifact, in order.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class ArtifactSchema : Zaldaro.Model.Case.IArtifactSchema
    {
        public ArtifactSchema(params IFragmentDescriptor[] fragments)
        {
            Fragments = (fragments ?? new IFragmentDescriptor[0]).ToList();
        }

        public IReadOnlyCollection<IFragmentDescriptor> Fragments { get; }
    }
}
