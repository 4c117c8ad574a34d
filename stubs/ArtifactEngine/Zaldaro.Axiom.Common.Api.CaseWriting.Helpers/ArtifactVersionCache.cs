// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.ArtifactVersionCache, from an assembly that cannot be had here.
// Makes each engine artifact's case version record once and adds it to the product's artifact versions.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Data;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class ArtifactVersionCache : IArtifactVersionCache
    {
        private readonly IManagerProvider _managerProvider;
        private readonly ConcurrentDictionary<Guid, IArtifactDefinitionVersion> _versions = new ConcurrentDictionary<Guid, IArtifactDefinitionVersion>();
        private int _lastRecordId;

        public ArtifactVersionCache(IDataStore dataStore, IManagerProvider managerProvider)
        {
            _managerProvider = managerProvider ?? throw new ArgumentNullException(nameof(managerProvider));
        }

        public IArtifactDefinitionVersion GetCaseArtifactVersion(IArtifactMetadata artifact, IProductConfig productConfig)
        {
            if (artifact?.VersionId == null)
            {
                throw new ArgumentException("The artifact has no version id.", nameof(artifact));
            }

            bool added = false;
            var version = _versions.GetOrAdd(artifact.VersionId.Id, _ =>
            {
                added = true;
                return new ArtifactDefinitionVersion(
                    Interlocked.Increment(ref _lastRecordId),
                    artifact.VersionId.Id,
                    artifact.Descriptor?.ArtifactDescriptorId?.Id ?? artifact.VersionId.Id,
                    artifact.Descriptor?.Group?.Id ?? artifact.Application?.Group?.Id ?? Guid.Empty,
                    1,
                    artifact.Descriptor?.Name?.FriendlyValue ?? artifact.VersionId.ToString());
            });
            if (added)
            {
                _managerProvider.Product.AddArtifactVersionIfNotExists(productConfig, version);
            }

            return version;
        }

        public bool GetCaseArtifactVersion(IArtifactMetadata artifact, out IArtifactDefinitionVersion artifactVersion)
        {
            artifactVersion = null;
            return artifact?.VersionId != null && _versions.TryGetValue(artifact.VersionId.Id, out artifactVersion);
        }
    }
}
