/*
 * Counts artifact hits in a two-level concurrent map. The outer key is an evidence number plus a
 * platform, the inner key is an artifact identified by its version, and the value tracks counts
 * per hunter type. AddOrUpdate records one hit per call. When the telemetry factory returns
 * something for that hit, AddOrUpdate also adds it to a bag. GetNumHits and ToString read the map
 * back, either summing the counts or printing them.
 */
using Zaldaro.Analytics;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Model.Case;
using System.Collections.Concurrent;
using System.Linq;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    internal sealed class ArtifactHits : IArtifactHits
    {
        public ArtifactHits()
        {
            Hits = new ConcurrentDictionary<IArtifactHitsKey, ConcurrentDictionary<IArtifactResultsKey, IArtifactResultsValue>>();
            InstalledApplicationsHits = new ConcurrentBag<IArtifactSpecificTelemetry>();
        }

        public ConcurrentDictionary<IArtifactHitsKey, ConcurrentDictionary<IArtifactResultsKey, IArtifactResultsValue>> Hits { get; private set; }
        public ConcurrentBag<IArtifactSpecificTelemetry> InstalledApplicationsHits { get; }

        public void AddOrUpdate(Zaldaro.Artifacts.Api.Hits.IFoundHit hit, HitType hitType, System.Type hunterType, string evidenceNumber, string platform, Zaldaro.Artifacts.Api.IArtifact artifact)
        {
            var artifactsKey = new ArtifactHitsKey(evidenceNumber, platform);
            var resultsKey = new ArtifactResultsKey(artifact);
            // A Parsed hit puts its single count in one slot of HitCounts and any other hit type
            // puts it in the other slot, so each call adds exactly one hit.
            var hitTuple = hitType == HitType.Parsed ? new HitCounts(1, 0) : new HitCounts(0, 1);
            // With no hunter type given, the artifact's runtime type becomes the per-hunter key;
            // if the artifact is also null, the key stays null.
            hunterType = hunterType ?? artifact?.GetType();
            var resultsValue = new ArtifactResultsValue(hunterType, hitTuple);
            // A new evidence/platform pair gets its own inner map seeded with this artifact. An
            // existing pair has its inner map updated in place and returned, so the stored
            // dictionary object is kept.
            Hits.AddOrUpdate(artifactsKey,
                                _ =>
                                    new ConcurrentDictionary<IArtifactResultsKey, IArtifactResultsValue>
                                    {
                                        [resultsKey] = resultsValue
                                    },
                                (_, artCounts) =>
                                {
                                    artCounts.AddOrUpdate(resultsKey,
                                        _ => resultsValue,
                                        (__, currValue) => currValue.AddOrUpdate(hunterType, hitTuple));
                                    return artCounts;
                                });

            // Telemetry is separate from the counting above; only a non-null result from the
            // factory is kept.
            IArtifactSpecificTelemetry telemetry = ArtifactSpecificTelemetryFactory.Create(artifact, platform, hit);
            if (telemetry != null)
            {
                InstalledApplicationsHits.Add(telemetry);
            }
        }

        public long GetNumHits(Zaldaro.Artifacts.Api.IArtifact artifact)
        {
            long counts = 0;
            var artifactResultsKey = new ArtifactResultsKey(artifact);
            // The same artifact key can sit under every evidence/platform pair, so all pairs are
            // summed. For example, 2 parsed plus 1 carved on one pair and 3 carved on another give
            // 6, and an artifact never recorded gives 0.
            foreach (var artifactsByPlatform in Hits.Values)
            {
                if (artifactsByPlatform.TryGetValue(artifactResultsKey, out var artifactCounts))
                {
                    counts += artifactCounts.ArtifactResults.Values.Sum(hitCounts => hitCounts.Carved + hitCounts.Parsed);
                }
            }
            return counts;
        }

        /// <summary>
        /// Prints one line per evidence/platform key, then for each artifact under it a
        /// tab-indented key line and a double-tab value line.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (var kvp in Hits)
            {
                IArtifactHitsKey maskKey = kvp.Key;
                builder.AppendLine($"{maskKey}:");
                foreach (var value in kvp.Value)
                {
                    builder.AppendLine($"\t{value.Key}:");
                    builder.AppendLine($"\t\t{value.Value}");
                }
            }
            return builder.ToString();
        }
    }
}
