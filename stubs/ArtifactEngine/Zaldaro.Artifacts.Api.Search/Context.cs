// Stand-in for Zaldaro.Artifacts.Api.Search.Context, from an assembly that cannot be had here.
// The plain hunter context: a searchable and the engine features; found hits go to the artifact that found them.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Engine.Artifacts.Searching;

namespace Zaldaro.Artifacts.Api.Search
{
    public class Context : IContext
    {
        private readonly HashSet<HuntStatusId> _huntStatuses = new HashSet<HuntStatusId>();

        public Context(IEngineSearchable searchable, IEngineGatherer features)
            : this(searchable, features, 0)
        {
        }

        public Context(IEngineSearchable searchable, IEngineGatherer features, int bufferStartIndex)
        {
            BufferStartIndex = bufferStartIndex;
            Searchable = searchable ?? throw new ArgumentNullException(nameof(searchable));
            Features = features;
        }

        public IEngineSearchable Searchable { get; }

        public IEngineGatherer Features { get; }

        public int BufferStartIndex { get; }

        public IReadOnlyCollection<HuntStatusId> HuntStatuses
        {
            get
            {
                lock (_huntStatuses)
                {
                    return _huntStatuses.ToArray();
                }
            }
        }

        public void AddHuntStatus(HuntStatusId status)
        {
            if (status == null)
            {
                throw new ArgumentNullException(nameof(status));
            }

            lock (_huntStatuses)
            {
                _huntStatuses.Add(status);
            }
        }

        /// <summary>
        /// Raises the artifact's HitFound when it is an engine artifact; the engine listening to it
        /// passes the hit on through its PublishHit event. Hits of other artifacts have no listener.
        /// </summary>
        public void PublishHit(IArtifact artifact, IFoundHit hit, Type hunterType)
        {
            if (artifact == null)
            {
                throw new ArgumentNullException(nameof(artifact));
            }

            if (hit == null)
            {
                throw new ArgumentNullException(nameof(hit));
            }

            (artifact as EngineArtifact)?.OnHitFound(hit, hunterType);
        }
    }
}
