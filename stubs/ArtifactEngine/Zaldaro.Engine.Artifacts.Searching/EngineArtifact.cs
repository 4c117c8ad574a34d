// Stand-in for Zaldaro.Engine.Artifacts.Searching.EngineArtifact, from an assembly that cannot be had here.
// Base of the engine's own artifacts: metadata as plain properties, and a HitFound event its hunters raise through the context.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Engine.ArtifactProcessing;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public abstract class EngineArtifact : IArtifact
    {
        /// <summary>Raised for each hit a hunter of this artifact publishes; the sender is the artifact.</summary>
        public event EventHandler<IWriteHitEventArgs> HitFound;

        public ArtifactId VersionId { get; protected set; }

        public IArtifactDescriptor Descriptor { get; protected set; }

        public IArtifactApplication Application { get; protected set; }

        public Zaldaro.Model.Case.IArtifactSchema Schema { get; protected set; }

        public IReadOnlyCollection<object> Capabilities { get; protected set; } = new object[0];

        public PlatformIds Platform { get; protected set; }

        public IArtifactMetadata Metadata => this;

        public IReadOnlyCollection<IHunter> Hunters { get; protected set; } = new IHunter[0];

        internal void OnHitFound(IFoundHit hit, Type hunterType)
        {
            HitFound?.Invoke(this, new WriteHitEventArgs(hit, new IFoundAnalyzerHit[0], hunterType));
        }

        public override string ToString() => Descriptor?.Name?.FriendlyValue ?? GetType().Name;
    }
}
