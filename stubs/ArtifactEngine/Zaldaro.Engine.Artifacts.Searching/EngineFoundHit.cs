// Stand-in for Zaldaro.Engine.Artifacts.Searching.EngineFoundHit, from an assembly that cannot be had here.
// A found hit: fragments by name in insertion order; fragments without a location get the hit's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public class EngineFoundHit : IFoundHit
    {
        private readonly List<KeyValuePair<IFragmentName, IFragment>> _fragments = new List<KeyValuePair<IFragmentName, IFragment>>();
        private readonly FragmentLocation _location;

        public EngineFoundHit(ISearchableSource source)
            : this(source, null)
        {
        }

        /// <summary>A hit found in source, at offset when known.</summary>
        public EngineFoundHit(ISearchableSource source, long? offset)
        {
            _location = source == null ? null : new FragmentLocation(source, offset);
        }

        public IFragment this[IFragmentName name]
        {
            get
            {
                foreach (var pair in _fragments)
                {
                    if (Equals(pair.Key, name))
                    {
                        return pair.Value;
                    }
                }

                return null;
            }
        }

        public IEnumerable<IFragment> Values => _fragments.Select(p => p.Value).ToList();

        /// <summary>Adds or replaces the fragment of that name.</summary>
        public void Add(IFragmentName name, IFragment fragment)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (fragment != null && fragment.Sources.Count == 0 && _location != null)
            {
                fragment.Sources.Add(_location);
            }

            _fragments.RemoveAll(p => Equals(p.Key, name));
            _fragments.Add(new KeyValuePair<IFragmentName, IFragment>(name, fragment));
        }

        public bool ContainsKey(IFragmentName name) => _fragments.Any(p => Equals(p.Key, name));

        public IEnumerable<IFragmentLocation> GetSources()
        {
            var sources = _fragments
                .Where(p => p.Value != null)
                .SelectMany(p => p.Value.Sources)
                .Distinct()
                .ToList();
            if (sources.Count == 0 && _location != null)
            {
                sources.Add(_location);
            }

            return sources;
        }

        public IEnumerator<KeyValuePair<IFragmentName, IFragment>> GetEnumerator() => _fragments.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
