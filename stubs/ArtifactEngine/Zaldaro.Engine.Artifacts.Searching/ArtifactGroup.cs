// Stand-in for Zaldaro.Engine.Artifacts.Searching.ArtifactGroup, from an assembly that cannot be had here.
using System;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class ArtifactGroup : IArtifactGroup
    {
        public ArtifactGroup(Guid id, string name)
        {
            Id = id;
            Name = name;
            Description = new ArtifactGroupDescription(name);
        }

        public Guid Id { get; }

        public string Name { get; }

        public ArtifactGroupDescription Description { get; }

        public override string ToString() => Name;
    }
}
