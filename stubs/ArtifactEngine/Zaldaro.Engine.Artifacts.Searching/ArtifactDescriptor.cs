// Stand-in for Zaldaro.Engine.Artifacts.Searching.ArtifactDescriptor, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class ArtifactDescriptor : IArtifactDescriptor
    {
        public ArtifactDescriptor(Guid id, string name, IArtifactGroup group = null)
        {
            ArtifactDescriptorId = new ArtifactId(id);
            Name = new LocalizedName(name);
            Group = group;
        }

        public ArtifactId ArtifactDescriptorId { get; }

        public ILocalizedName Name { get; }

        public IArtifactGroup Group { get; }
    }
}
