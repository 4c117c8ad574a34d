// Stand-in for Zaldaro.Engine.Artifacts.Searching.IContext, from an assembly that cannot be had here.
// What a hunter is handed: the searchable, the engine features, and the way to publish hits.
using System;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata.Ids;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public interface IContext
    {
        IEngineSearchable Searchable { get; }

        /// <summary>The engine features registered for the search, or null.</summary>
        IEngineGatherer Features { get; }

        /// <summary>Where in the searchable's buffer carving starts (0 when not carving).</summary>
        int BufferStartIndex { get; }

        /// <summary>The hunt statuses hunters reported on this context.</summary>
        IReadOnlyCollection<HuntStatusId> HuntStatuses { get; }

        void AddHuntStatus(HuntStatusId status);

        /// <summary>Hands a found hit to whoever listens to the context (the engine, then the case writer).</summary>
        void PublishHit(IArtifact artifact, IFoundHit hit, Type hunterType);
    }
}
