// Stand-in for RangeTree.IRangeTree, from an assembly that cannot be had here.
using System;

namespace RangeTree
{
    public interface IRangeTree<T1, T2> { }
}
