// Stand-in for Zaldaro.Engine.Artifacts.CustomFileTypeArtifacts.ICustomFileTypeArtifact, from an assembly that cannot be had here.
// A user-defined artifact for a file type; it says whether it parses files, carves, or both.
using System;
using Zaldaro.Artifacts.Api;

namespace Zaldaro.Engine.Artifacts.CustomFileTypeArtifacts
{
    public interface ICustomFileTypeArtifact : IArtifact
    {
        bool SupportsParsing { get; }

        bool SupportsCarving { get; }
    }
}
