// Stand-in for RangeTree.RangeTree, from an assembly that cannot be had here.
using System;

namespace RangeTree
{
    public class RangeTree<TKey, T> { }
}
