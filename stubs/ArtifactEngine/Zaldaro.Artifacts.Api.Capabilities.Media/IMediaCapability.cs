// Stand-in for Zaldaro.Artifacts.Api.Capabilities.Media.IMediaCapability, from an assembly that cannot be had here.
// Marks an artifact whose hits carry media (pictures, videos) and names the fragments that hold it.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.Artifacts.Api.Capabilities.Media
{
    public interface IMediaCapability
    {
        /// <summary>The fragments holding media content.</summary>
        IReadOnlyCollection<IFragmentName> MediaFragments { get; }
    }
}
