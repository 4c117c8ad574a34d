// Stand-in for RangeTree.RangeTree, from an assembly that cannot be had here.
// Ranges kept sorted by start, with the running maximum of their ends, so that a point query looks only at the
// ranges that start at or before the point and stops once no earlier range reaches it.
using System;
using System.Collections.Generic;

namespace RangeTree
{
    public class RangeTree<TKey, TValue> : IRangeTree<TKey, TValue>
    {
        private readonly IComparer<TKey> _comparer;
        private readonly List<Entry> _entries = new List<Entry>();
        private readonly object _gate = new object();
        private Entry[] _sorted;
        private TKey[] _maxEnds;

        public RangeTree()
            : this(Comparer<TKey>.Default)
        {
        }

        public RangeTree(IComparer<TKey> comparer)
        {
            _comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
        }

        public int Count
        {
            get
            {
                lock (_gate)
                {
                    return _entries.Count;
                }
            }
        }

        public void Add(TKey from, TKey to, TValue value)
        {
            if (_comparer.Compare(from, to) > 0)
            {
                throw new ArgumentOutOfRangeException(nameof(to), "The end of a range cannot come before its start.");
            }

            lock (_gate)
            {
                _entries.Add(new Entry(from, to, value));
                _sorted = null;
            }
        }

        public IEnumerable<TValue> Query(TKey point)
        {
            var result = new List<TValue>();
            lock (_gate)
            {
                EnsureSorted();
                int last = LastStartingAtOrBefore(point);
                for (int i = last; i >= 0 && _comparer.Compare(_maxEnds[i], point) >= 0; i--)
                {
                    if (_comparer.Compare(_sorted[i].To, point) >= 0)
                    {
                        result.Add(_sorted[i].Value);
                    }
                }
            }

            result.Reverse();
            return result;
        }

        public void Clear()
        {
            lock (_gate)
            {
                _entries.Clear();
                _sorted = null;
            }
        }

        private void EnsureSorted()
        {
            if (_sorted != null)
            {
                return;
            }

            _sorted = _entries.ToArray();
            Array.Sort(_sorted, (a, b) => _comparer.Compare(a.From, b.From));
            _maxEnds = new TKey[_sorted.Length];
            for (int i = 0; i < _sorted.Length; i++)
            {
                _maxEnds[i] = i == 0 || _comparer.Compare(_sorted[i].To, _maxEnds[i - 1]) > 0 ? _sorted[i].To : _maxEnds[i - 1];
            }
        }

        private int LastStartingAtOrBefore(TKey point)
        {
            int lo = 0;
            int hi = _sorted.Length - 1;
            int found = -1;
            while (lo <= hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (_comparer.Compare(_sorted[mid].From, point) <= 0)
                {
                    found = mid;
                    lo = mid + 1;
                }
                else
                {
                    hi = mid - 1;
                }
            }

            return found;
        }

        private struct Entry
        {
            public Entry(TKey from, TKey to, TValue value)
            {
                From = from;
                To = to;
                Value = value;
            }

            public TKey From { get; }

            public TKey To { get; }

            public TValue Value { get; }
        }
    }
}
