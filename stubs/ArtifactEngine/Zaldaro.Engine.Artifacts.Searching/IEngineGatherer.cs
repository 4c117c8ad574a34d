// Stand-in for Zaldaro.Engine.Artifacts.Searching.IEngineGatherer, from an assembly that cannot be had here.
// Collects the engine features (memory analysis...) that searchers register before a search.
using System;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public interface IEngineGatherer
    {
        /// <summary>Registers a feature under T; with overwrite false an existing registration is kept.</summary>
        void RegisterEngineFeature<T>(T feature, bool overwrite) where T : class;

        bool TryGetEngineFeature<T>(out T feature) where T : class;
    }
}
