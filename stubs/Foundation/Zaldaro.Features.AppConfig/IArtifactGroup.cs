// Stand-in for Zaldaro.Features.AppConfig.IArtifactGroup, from an assembly that cannot be had here.
// The group an artifact or application belongs to: its id and its description.
using System;

namespace Zaldaro.Features.AppConfig
{
    public interface IArtifactGroup
    {
        Guid Id { get; }

        ArtifactGroupDescription Description { get; }
    }
}
