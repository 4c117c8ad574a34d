// Stand-in for RangeTree.IRangeTree, from an assembly that cannot be had here.
using System.Collections.Generic;

namespace RangeTree
{
    public interface IRangeTree<TKey, TValue>
    {
        /// <summary>Adds a range, both ends inclusive.</summary>
        void Add(TKey from, TKey to, TValue value);

        /// <summary>The values of every range holding the point.</summary>
        IEnumerable<TValue> Query(TKey point);

        void Clear();
    }
}
