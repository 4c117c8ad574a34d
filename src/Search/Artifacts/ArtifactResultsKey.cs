/*
 * Identifies an artifact by its version id, so hits recorded for different instances of the same
 * artifact version share one inner-map entry. Ordering, equality and hashing all follow from
 * CompareTo and the version id.
 */
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hunters;
using System;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    internal sealed class ArtifactResultsKey : IArtifactResultsKey, IComparable<IArtifactResultsKey>, IEquatable<IArtifactResultsKey>
    {
        internal ArtifactResultsKey(IArtifact artifact)
        {
            Artifact = artifact;
        }
        
        public IArtifact Artifact { get; }
        
        /// <summary>
        /// Null keys and keys with a null artifact sort after real ones. A null other returns -1, a
        /// null other artifact returns -1 and a null own artifact returns 1, while two null
        /// artifacts are already equal by the reference check.
        /// </summary>
        public int CompareTo(IArtifactResultsKey other)
        {
            if(other == null)
            {
                return -1;
            }
            var otherArtifact = other.Artifact;
            if(otherArtifact == Artifact)
            {
                return 0;
            }
            if(otherArtifact == null)
            {
                return -1;
            }
            if(Artifact == null)
            {
                return 1;
            }
            var otherArtifactVersion = otherArtifact.VersionId;
            var thisArtifactVersion = Artifact.VersionId;
            // Equal version ids count as the same artifact even when the artifact objects differ;
            // otherwise the result is the comparison of the two Id values.
            if(otherArtifactVersion == thisArtifactVersion)
            {
                return 0;
            }
            return thisArtifactVersion.Id.CompareTo(otherArtifactVersion.Id);
        }

        public override bool Equals(object other)
        {
            return Equals(other as IArtifactResultsKey);
        }

        public bool Equals(IArtifactResultsKey other)
        {
            // Equality means CompareTo returns 0, so a null argument, or an object that is not a
            // key, is never equal.
            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            var hashCode = 0;
            if(Artifact != null)
            {
                // A null artifact hashes to 0, in line with null artifacts being equal only to
                // each other.
                hashCode = Artifact.VersionId.GetHashCode();
            }
            return hashCode;
        }

        public override string ToString()
        {
            return Artifact?.Descriptor?.Name.FriendlyValue ?? "";
        }
    }
}
