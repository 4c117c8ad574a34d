/*
 * Decides whether a found hit is new for the case by combining per-engine duplicate checks with a
 * process-wide set of MD5 hashes of hit identifiers. IsUniqueHit first lets every engine
 * deduplication capability veto a hit. It then uses the artifact's deduplication behaviour and the
 * remove-duplicates setting to decide whether hashing is needed at all; when it is, only the first
 * caller to add a given hash gets a unique result. ReloadHitHashes seeds that set from hashes
 * already stored for a root source and passes deleted sources to each capability, so it has to run
 * before that source's hits are checked or stored hits would count as unique again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using DiscUtils;
using JetBrains.Annotations;
using Zaldaro.Application.Ief.Api.Settings;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Capabilities;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Search.Artifacts.Deduping
{
    public class CaseHitDeduplicator : ICaseHitDeduplicator
    {
        /// <summary>
        /// Static, so every instance in the process shares one set of seen hashes; TryAdd is
        /// atomic, so two threads adding the same hash cannot both get true.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> UniqueHitMap = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Hits that skip hashing return an empty hash, so callers cannot use the hash to tell
        /// these results apart.
        /// </summary>
        private static readonly (bool IsUnique, string Hash) UniqueHit = (true, string.Empty);
        private static readonly (bool IsUnique, string Hash) NotUniqueHit = (false, string.Empty);

        private readonly IReadOnlyList<IEngineDedupingCapability> _engineDedupingCapabilities;
        private readonly IManagerProvider _managerProvider;

        public CaseHitDeduplicator(
            IReadOnlyList<IEngineDedupingCapability> engineDedupingCapabilities,
            IManagerProvider managerProvider)
        {
            Contract.RequireNotNull(engineDedupingCapabilities, nameof(engineDedupingCapabilities));
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));

            _engineDedupingCapabilities = engineDedupingCapabilities;
            _managerProvider = managerProvider;
        }

        public (bool isUniqueHit, string uniqueHitName) IsUniqueHit(IArtifact artifact, IFoundHit hit, string evidenceName)
        {
            // Any capability reporting a duplicate rejects the hit before the artifact's own
            // behaviour or the setting is consulted.
            if (_engineDedupingCapabilities.Any(capability => capability.CheckForDuplicate(hit)))
            {
                return NotUniqueHit;
            }
            
            // With no deduplication capability, or an unlisted behaviour, these defaults stand and
            // the hit is hashed only when the remove-duplicates setting is on.
            var isDuplicatesExclusionBehaviourPerArtifact = true;
            var hasSpecialBehaviorForDeduplication = false;
            var engineDedupingCapability = artifact.Capabilities?
                .OfType<IDeduplicationCapability>()
                .FirstOrDefault();
            switch (engineDedupingCapability?.Behaviour)
            {
                case DeduplicationBehaviour.AllArtifacts:
                    break;
                case DeduplicationBehaviour.PerArtifact:
                    // PerArtifact clears this flag, which makes the check below return the hit as
                    // unique without hashing.
                    isDuplicatesExclusionBehaviourPerArtifact = false;
                    break;
                case DeduplicationBehaviour.SpecialDedupingBehaviour:
                    hasSpecialBehaviorForDeduplication = true;
                    break;
            }

            // Special behaviour skips both checks and always hashes, even when the
            // remove-duplicates setting is off.
            if (!hasSpecialBehaviorForDeduplication)
            {
                //If Custom artifact has special deduping behavior ignore above two condition Else
                if (!IsRemoveDuplicatesEnabled() || !isDuplicatesExclusionBehaviourPerArtifact)
                {
                    return UniqueHit;
                }
            }


            // The capability found above, which may be null, is passed on so the identifier can
            // depend on it.
            var hitIdentifier = GetHitIdentifier(artifact, hit, evidenceName, engineDedupingCapability);

            string hashVal;
            using (var md5 = MD5.Create())
            {
                hashVal = HashHelpers.GetHash(md5, hitIdentifier);
            }

            // The first call for a hash stores it and returns true; each later call with the same
            // identifier returns false with the same hash.
            return (UniqueHitMap.TryAdd(hashVal, true), hashVal);
        }

        public void ReloadHitHashes(ISource initialSource, IFileSystem fileSystem)
        {
            SourceTypeId rootSourceId = initialSource.RootSourceId;
            //reload 'executable' hit types and their hashes, but don't count them as unique
            var hitFragments = _managerProvider.Hit.GetHitHashesByRootSourceId(rootSourceId);
            // Stored hashes are added without being reported, so a later identical hit from
            // IsUniqueHit comes back as not unique.
            foreach (IHitHash hitFragment in hitFragments)
            {
                UniqueHitMap.TryAdd(hitFragment.Hash, true);
            }

            ISourceTree sourceTree = _managerProvider.Source.GetSourceTreeByRootId(rootSourceId);
            // Keyed by SourceId so the deleted locations below can be limited to sources under the
            // initial source.
            var initialSourceChildren = sourceTree.GetAllUnderlyingChildren(initialSource).ToLookup(x => x.SourceId);

            // Process the deleted sources state and explicitly remove those sources from the deduping capabilities
            var hitLocations = _managerProvider.Hit.GetDeletedHitLocationsFromRootSourceId(rootSourceId);
            IEnumerable<Zaldaro.Axiom.Model.Case.Api.Sources.ISource> deletedSources = _managerProvider.Source.GetBySourceIds(hitLocations
                .Select(x => x.SourceId)
                .Where(x => initialSourceChildren.Contains(x)));

            ILookup<SourceTypeId, ISourceAttribute> deletedSourceAttributes = _managerProvider.Source.GetSourceAttributesBySourceIds(
                deletedSources.Select(x => x.SourceId)
            ).ToLookup(x => x.SourceId);

            // Every capability gets the same deleted sources and their attributes, grouped by
            // source id.
            foreach (IEngineDedupingCapability dedupMetrics in _engineDedupingCapabilities)
            {
                dedupMetrics.ReloadFromExistingSources(deletedSources, deletedSourceAttributes, fileSystem);
            }
        }

        public void RememberHitIfRequired(IFoundHit hit)
        {
            // Forwards the hit to every capability; each capability decides for itself whether to
            // keep it.
            foreach (IEngineDedupingCapability engineDedupingCapability in _engineDedupingCapabilities)
            {
                engineDedupingCapability.RememberHitIfRequired(hit);
            }
        }

        public void ClearDedupingCapabilities()
        {
            // Clears only the capabilities; hashes in the shared static set are kept.
            foreach (IEngineDedupingCapability engineDedupingCapability in _engineDedupingCapabilities)
            {
                engineDedupingCapability.Clear();
            }
        }

        virtual protected bool IsRemoveDuplicatesEnabled()
        {
            // The setting must equal "yes" exactly; any other value, including a different letter
            // case, turns duplicate removal off.
            return SearchSettings.Instance.RemoveDupes.Value == "yes";
        }

        /// <summary>
        /// Overridable hook that builds the string which is hashed; the annotation declares that a
        /// null artifact, hit or evidence name halts.
        /// </summary>
        [NotNull]
        [ContractAnnotation("artifact:null => halt; hit:null => halt; evidenceNumber:null => halt")]
        virtual protected string GetHitIdentifier(
            [NotNull] IArtifact artifact,
            [NotNull] IFoundHit hit,
            [NotNull] string evidenceNumber,
            [CanBeNull] IDeduplicationCapability dedupingCapability)
        {
            return DedupingIdentifierGenerator.GenerateHitIdentifier(artifact, hit, evidenceNumber, dedupingCapability);
        }
    }
}
