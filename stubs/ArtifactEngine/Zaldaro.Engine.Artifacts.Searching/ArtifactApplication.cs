// Stand-in for Zaldaro.Engine.Artifacts.Searching.ArtifactApplication, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class ArtifactApplication : IArtifactApplication
    {
        public ArtifactApplication(Guid id, string name, string commandLineName, IArtifactGroup group)
        {
            ArtifactApplicationId = new ArtifactId(id);
            ApplicationName = new LocalizedName(name);
            CommandLineName = commandLineName;
            Group = group;
        }

        public ArtifactId ArtifactApplicationId { get; }

        public ILocalizedName ApplicationName { get; }

        public string CommandLineName { get; }

        public IArtifactGroup Group { get; }
    }
}
