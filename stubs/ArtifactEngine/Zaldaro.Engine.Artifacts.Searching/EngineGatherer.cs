// Stand-in for Zaldaro.Engine.Artifacts.Searching.EngineGatherer, from an assembly that cannot be had here.
// A thread-safe map from feature type to feature.
using System;
using System.Collections.Concurrent;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public class EngineGatherer : IEngineGatherer
    {
        private readonly ConcurrentDictionary<Type, object> _features = new ConcurrentDictionary<Type, object>();

        public void RegisterEngineFeature<T>(T feature, bool overwrite) where T : class
        {
            if (feature == null)
            {
                throw new ArgumentNullException(nameof(feature));
            }

            if (overwrite)
            {
                _features[typeof(T)] = feature;
            }
            else
            {
                _features.TryAdd(typeof(T), feature);
            }
        }

        public bool TryGetEngineFeature<T>(out T feature) where T : class
        {
            feature = _features.TryGetValue(typeof(T), out var value) ? value as T : null;
            return feature != null;
        }
    }
}
