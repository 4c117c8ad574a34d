// Stand-in for Zaldaro.Artifacts.Api.Metadata.IArtifactApplication, from an assembly that cannot be had here.
// The application an artifact comes from.
using System;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Artifacts.Api.Metadata
{
    public interface IArtifactApplication
    {
        ArtifactId ArtifactApplicationId { get; }

        ILocalizedName ApplicationName { get; }

        /// <summary>The short name used on command lines and as a tag.</summary>
        string CommandLineName { get; }

        IArtifactGroup Group { get; }
    }
}
