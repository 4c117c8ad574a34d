// Stand-in for RangeTree.IEngineSearchableSource, from an assembly that cannot be had here.
using System;

namespace RangeTree
{
    public interface IEngineSearchableSource { }
}
