// Stand-in for Zaldaro.Engine.Artifacts.Searching.ContextFactory, from an assembly that cannot be had here.
// Makes hunter contexts that share one set of engine features.
using System;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Search;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public class ContextFactory : IContextFactory
    {
        private readonly IEngineGatherer _features;

        public ContextFactory(IEngineGatherer features)
        {
            _features = features;
        }

        public IContext Create(IEngineSearchable searchable)
        {
            return new Context(searchable, _features);
        }
    }
}
