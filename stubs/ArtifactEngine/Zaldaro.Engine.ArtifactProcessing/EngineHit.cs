// Stand-in for Zaldaro.Engine.ArtifactProcessing.EngineHit, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public class EngineHit : IEngineHit
    {
        public EngineHit(IArtifact artifact, IFoundHit hit, IEnumerable<IFoundAnalyzerHit> analyzerHits, Type hunterType)
        {
            Artifact = artifact;
            Hit = hit;
            AnalyzerHits = (analyzerHits ?? Enumerable.Empty<IFoundAnalyzerHit>()).ToList();
            HunterType = hunterType;
            Status = HitStatus.Ok;
        }

        public IArtifact Artifact { get; }

        public IFoundHit Hit { get; }

        public IEnumerable<IFoundAnalyzerHit> AnalyzerHits { get; }

        public Type HunterType { get; }

        public HitStatus Status { get; set; }
    }
}
