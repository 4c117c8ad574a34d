// Stand-in for Zaldaro.Axiom.Model.Case.Api.Artifacts.HitSource, from an assembly that cannot be had here.
using System.Collections;
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Axiom.Model.Case.Api.Artifacts
{
    public class HitSource : IHitSource
    {
        private readonly Dictionary<ISource, string> _sources = new Dictionary<ISource, string>();

        public HitSource(IEnumerable<KeyValuePair<ISource, string>> sources)
        {
            foreach (var pair in sources)
            {
                _sources[pair.Key] = pair.Value;
            }
        }

        public string this[ISource key] => _sources[key];

        public IEnumerable<ISource> Keys => _sources.Keys;

        public IEnumerable<string> Values => _sources.Values;

        public int Count => _sources.Count;

        public bool ContainsKey(ISource key) => _sources.ContainsKey(key);

        public bool TryGetValue(ISource key, out string value) => _sources.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<ISource, string>> GetEnumerator() => _sources.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
