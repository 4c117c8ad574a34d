/*
 * Wraps a shared producer-consumer collection of engine hits. A found hit can be put back into it,
 * along with its analyzer hits and hunter type, for another round of processing.
 */
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Engine.ArtifactProcessing;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Search {
    public class SharedEngineHitsCollection : ISharedEngineHitsCollection, ISharedHitsCollection {
        public SharedEngineHitsCollection(IProducerConsumerCollection<IEngineHit> sharedHitsCollection) {
            SharedHitsCollection = sharedHitsCollection;
        }

        public IProducerConsumerCollection<IEngineHit> SharedHitsCollection { get; }

        public void RequeueHit(IArtifact artifact, IFoundHit foundHit, Type hunterType, IEnumerable<IFoundAnalyzerHit> analyzerHits) {
            IEngineHit hit = new EngineHit(artifact, foundHit, analyzerHits, hunterType);
            // The status is set before the hit is added, so it already reads Requeued once another
            // thread can take it.
            hit.Status = HitStatus.Requeued;
            // TryAdd is retried with no wait until it returns true. The caller does not return
            // until the collection accepts the hit.
            do {
                //intentionally left blank
            } while (!SharedHitsCollection.TryAdd(hit));
        }
    }
}
