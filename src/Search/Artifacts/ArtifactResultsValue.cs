/*
 * Keeps a running total of parsed and carved hit counts for each hunter type in a concurrent
 * dictionary. A null hunter is stored under the object type key. AddOrUpdate adds the new counts
 * to any existing entry and returns the same instance, so calls can be chained. ArtifactResults
 * and ToString both read the current entries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zaldaro.Artifacts.Api;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    public sealed class ArtifactResultsValue
        : IArtifactResultsValue
    {
        /// <summary>
        /// Null hunters end up under this key, so ToString prints their counts as "System.Object".
        /// </summary>
        public static readonly Type NullKey = typeof(object);

        private readonly ConcurrentDictionary<Type, HitCounts> _artifactResults;

        public ArtifactResultsValue()
        {
            this._artifactResults = new ConcurrentDictionary<Type, HitCounts>();
        }

        public ArtifactResultsValue(Type hunter, HitCounts hits)
        {
            hunter = hunter ?? NullKey;
            this._artifactResults = new ConcurrentDictionary<Type, HitCounts>
            {
                [hunter] = hits
            };
        }

        /// <summary>
        /// Builds a new dictionary on each read, so later AddOrUpdate calls do not change a copy
        /// already returned.
        /// </summary>
        public IReadOnlyDictionary<Type, HitCounts> ArtifactResults => this._artifactResults.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        public IArtifactResultsValue AddOrUpdate(Type hunter, HitCounts hits)
        {
            hunter = hunter ?? NullKey;
            // For an existing entry, the counts are summed field by field: stored (3, 1) plus
            // incoming (2, 4) becomes (5, 5).
            this._artifactResults.AddOrUpdate(hunter, _ => hits,
                                              (_, currentHits) => new HitCounts(currentHits.Parsed + hits.Parsed,currentHits.Carved + hits.Carved));
            return this;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (var kvp in this._artifactResults)
            {
                stringBuilder.AppendLine($"{kvp.Key.FullName}: Parsed={kvp.Value.Parsed}, Carved={kvp.Value.Carved}");
            }

            return stringBuilder.ToString();
        }
    }
}
