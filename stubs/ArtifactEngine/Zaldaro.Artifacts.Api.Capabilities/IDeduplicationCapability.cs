// Stand-in for Zaldaro.Artifacts.Api.Capabilities.IDeduplicationCapability, from an assembly that cannot be had here.
// An artifact capability that decides how its hits are deduplicated.
using System;
using Zaldaro.Application.Ief.Api.Settings;
using Zaldaro.Artifacts.Api.Hits;

namespace Zaldaro.Artifacts.Api.Capabilities
{
    public interface IDeduplicationCapability
    {
        DeduplicationBehaviour Behaviour { get; }

        /// <summary>The text two hits share exactly when they are duplicates.</summary>
        string GetDeduplicationPayload(IFoundHit hit);
    }
}
