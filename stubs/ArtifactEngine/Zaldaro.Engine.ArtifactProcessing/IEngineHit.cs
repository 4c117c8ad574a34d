// Stand-in for Zaldaro.Engine.ArtifactProcessing.IEngineHit, from an assembly that cannot be had here.
// A hit waiting to be written to the case.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public interface IEngineHit
    {
        IArtifact Artifact { get; }

        IFoundHit Hit { get; }

        IEnumerable<IFoundAnalyzerHit> AnalyzerHits { get; }

        Type HunterType { get; }

        HitStatus Status { get; set; }
    }
}
