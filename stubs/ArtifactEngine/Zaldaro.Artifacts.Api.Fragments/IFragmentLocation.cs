// Stand-in for Zaldaro.Artifacts.Api.Fragments.IFragmentLocation, from an assembly that cannot be had here.
// Where a fragment was found: the searchable source and, when known, the byte offset in it.
using System;
using Zaldaro.Artifacts.Api.Engine;

namespace Zaldaro.Artifacts.Api.Fragments
{
    public interface IFragmentLocation
    {
        ISearchableSource Source { get; }

        long? Offset { get; }
    }
}
