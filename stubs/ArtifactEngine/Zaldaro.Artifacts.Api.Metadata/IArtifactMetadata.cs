// Stand-in for Zaldaro.Artifacts.Api.Metadata.IArtifactMetadata, from an assembly that cannot be had here.
// What the engine knows about an artifact besides its hunters.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Metadata.Ids;

namespace Zaldaro.Artifacts.Api.Metadata
{
    public interface IArtifactMetadata
    {
        ArtifactId VersionId { get; }

        IArtifactDescriptor Descriptor { get; }

        IArtifactApplication Application { get; }

        Zaldaro.Model.Case.IArtifactSchema Schema { get; }

        /// <summary>Optional capabilities (deduplication, media...); may be empty.</summary>
        IReadOnlyCollection<object> Capabilities { get; }

        PlatformIds Platform { get; }
    }
}
