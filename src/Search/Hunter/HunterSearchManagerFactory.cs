/*
 * Creates hunter search managers that all share the status controller injected here, while the
 * artifacts, platform and translator vary per call.
 */
using Zaldaro.Artifacts.Api;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Platform.Api;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Search.Hunter
{
    public class HunterSearchManagerFactory : IHunterSearchManagerFactory
    {
        private readonly ISearchStatusController _searchStatusController;

        public HunterSearchManagerFactory(
            ISearchStatusController searchStatusController)
        {
            _searchStatusController = searchStatusController;
        }

        /// <summary>
        /// Each call builds a new manager; its constructor registers the hunters and arms the scan
        /// hunters.
        /// </summary>
        public IHunterSearchManager Create(
            IEnumerable<IArtifact> artifacts,
            Platform aggregatedSearchPlatform,
            IPlatformTranslator platformTranslator)
            => new HunterSearchManager(
                    artifacts,
                    _searchStatusController,
                    aggregatedSearchPlatform,
                    platformTranslator);
    }
}
