/*
 * Value key for one evidence item on one platform, used as the outer key of the hit map. Two
 * instances built from equal strings therefore land on the same entry.
 */
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hunters;
using System;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    internal sealed class ArtifactHitsKey : IArtifactHitsKey, IEquatable<ArtifactHitsKey>
    {
        public ArtifactHitsKey(string evidenceItem, string platform)
        {
            EvidenceItem = evidenceItem;
            Platform = platform;
        }

        public string EvidenceItem { get; }
        public string Platform { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as ArtifactHitsKey);
        }

        public bool Equals(ArtifactHitsKey other)
        {
            // Compares both fields with ordinal string equality, so a null field matches only
            // another null field.
            return other != null &&
                   EvidenceItem == other.EvidenceItem &&
                   Platform == other.Platform;
        }

        public override int GetHashCode()
        {
            var hashCode = -5631803;
            // The default comparer also hashes a null string, so keys with missing fields still
            // hash. Folding the two hashes in order keeps the evidence item and the platform in
            // distinct positions of the result.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(EvidenceItem);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Platform);
            return hashCode;
        }

        public override string ToString()
        {
            return $"{EvidenceItem} ({Platform})";
        }
    }
}
