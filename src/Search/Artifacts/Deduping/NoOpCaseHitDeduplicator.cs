using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;

namespace Zaldaro.Engine.Common.Search.Artifacts.Deduping
{
    /// <summary>
    /// Does effectively nothing as hits are not checked for dupes. 
    /// So no hits are ever marked as deduped.
    /// </summary>
    public sealed class NoOpCaseHitDeduplicator : ICaseHitDeduplicator
    {
        /// <summary>
        /// Always reports the hit as unique with an empty name.
        /// </summary>
        public (bool isUniqueHit, string uniqueHitName) IsUniqueHit(
            IArtifact artifact,
            IFoundHit hit,
            string evidenceName)
        {
            return (true, string.Empty);
        }

        /// <summary>
        /// Keeps nothing, so there is nothing to reload or clear.
        /// </summary>
        public void ReloadHitHashes(Axiom.Model.Case.Api.Sources.ISource initialSource, DiscUtils.IFileSystem fileSystem)
        {
            return;
        }

        public void RememberHitIfRequired(IFoundHit hit)
        {
            return;
        }

        public void ClearDedupingCapabilities()
        {
            return;
        }
    }
}
