// Stand-in for Zaldaro.Artifacts.Api.Hits.IFoundAnalyzerHit, from an assembly that cannot be had here.
// A hit an analyzer derived from another hit; it is stamped with the parent's id once the parent is written.
using System;
using Zaldaro.Artifacts.Api.Fragments;

namespace Zaldaro.Artifacts.Api.Hits
{
    public interface IFoundAnalyzerHit : IFoundHit
    {
        IArtifact Artifact { get; }

        void SetArtifactId(IFragment artifactId);
    }
}
