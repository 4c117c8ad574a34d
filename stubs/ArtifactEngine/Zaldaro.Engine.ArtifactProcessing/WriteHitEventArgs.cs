// Stand-in for Zaldaro.Engine.ArtifactProcessing.WriteHitEventArgs, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Hits;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public class WriteHitEventArgs : EventArgs, IWriteHitEventArgs
    {
        public WriteHitEventArgs(IFoundHit hit, IEnumerable<IFoundAnalyzerHit> analyzerHits, Type hunterType)
        {
            Hit = hit ?? throw new ArgumentNullException(nameof(hit));
            AnalyzerHits = (analyzerHits ?? Enumerable.Empty<IFoundAnalyzerHit>()).ToList();
            HunterType = hunterType;
        }

        public IFoundHit Hit { get; }

        public IEnumerable<IFoundAnalyzerHit> AnalyzerHits { get; }

        public Type HunterType { get; }
    }
}
