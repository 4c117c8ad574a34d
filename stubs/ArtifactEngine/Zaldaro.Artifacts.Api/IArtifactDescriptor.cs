// Stand-in for Zaldaro.Artifacts.Api.IArtifactDescriptor, from an assembly that cannot be had here.
// Describes an artifact: its id, name and group.
using System;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Artifacts.Api
{
    public interface IArtifactDescriptor
    {
        ArtifactId ArtifactDescriptorId { get; }

        ILocalizedName Name { get; }

        /// <summary>The artifact's own group, or null to use its application's.</summary>
        IArtifactGroup Group { get; }
    }
}
