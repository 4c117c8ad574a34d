// Stand-in for Zaldaro.Utilities.Future.Set, from an assembly that cannot be had here.
// An immutable set that keeps the order in which elements were first seen.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zaldaro.Utilities.Future
{
    public sealed class Set<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly HashSet<T> _seen = new HashSet<T>();

        public Set(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (var item in items)
            {
                if (_seen.Add(item))
                {
                    _items.Add(item);
                }
            }
        }

        public int Count => _items.Count;

        /// <summary>A new set with the elements of this one, then those of other not already in it.</summary>
        public Set<T> Union(Set<T> other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            var all = new List<T>(_items);
            all.AddRange(other._items);
            return new Set<T>(all);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
