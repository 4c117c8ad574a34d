// Stand-in for Zaldaro.Artifacts.Api.IArtifact, from an assembly that cannot be had here.
// An artifact: its metadata and the hunters that find its hits.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.Artifacts.Api
{
    public interface IArtifact : IArtifactMetadata
    {
        IArtifactMetadata Metadata { get; }

        IReadOnlyCollection<IHunter> Hunters { get; }
    }
}
