// Stand-in for Zaldaro.Engine.ArtifactProcessing.IWriteHitEventArgs, from an assembly that cannot be had here.
// A hit to write: the hit, the analyzer hits derived from it, and the type of hunter that found it.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Hits;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public interface IWriteHitEventArgs
    {
        IFoundHit Hit { get; }

        IEnumerable<IFoundAnalyzerHit> AnalyzerHits { get; }

        Type HunterType { get; }
    }
}
