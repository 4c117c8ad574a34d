// Stand-in for Zaldaro.Engine.Artifacts.Searching.SearchableSource, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public class SearchableSource { }
}
