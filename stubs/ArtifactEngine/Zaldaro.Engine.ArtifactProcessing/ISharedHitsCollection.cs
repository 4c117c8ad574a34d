// Stand-in for Zaldaro.Engine.ArtifactProcessing.ISharedHitsCollection, from an assembly that cannot be had here.
// Where hits whose sources are not yet in the case wait for another pass.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public interface ISharedHitsCollection
    {
        void RequeueHit(IArtifact artifact, IFoundHit foundHit, Type hunterType, IEnumerable<IFoundAnalyzerHit> analyzerHits);
    }
}
