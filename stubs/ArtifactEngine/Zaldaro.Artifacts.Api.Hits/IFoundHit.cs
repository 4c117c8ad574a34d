// Stand-in for Zaldaro.Artifacts.Api.Hits.IFoundHit, from an assembly that cannot be had here.
// A hit as a hunter found it: fragments by name, and the places they came from.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.Artifacts.Api.Hits
{
    public interface IFoundHit : IEnumerable<KeyValuePair<IFragmentName, IFragment>>
    {
        /// <summary>The fragment of that name, or null when the hit has none.</summary>
        IFragment this[IFragmentName name] { get; }

        bool ContainsKey(IFragmentName name);

        IEnumerable<IFragment> Values { get; }

        /// <summary>Every distinct location of the hit's fragments.</summary>
        IEnumerable<IFragmentLocation> GetSources();
    }
}
