// Stand-in for Zaldaro.Image.Categorization.Core.MediaCategorizerFactory, from an assembly that cannot be had here.
// Makes categorizers that look hashes up in the hash-list database. PhotoDNA (near matches under a distance
// threshold) is licensed technology that is not available here: categorization is by exact hash.
using System;
using System.Collections.Generic;
using System.Threading;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Image.Categorization.Model;
using Zaldaro.Image.Classification;
using Zaldaro.Logging;

namespace Zaldaro.Image.Categorization.Core
{
    public class MediaCategorizerFactory : IMediaCategorizerFactory
    {
        private readonly IHashListDbManager _hashListDbManager;
        private readonly ILogger _logger;
        private readonly CancellationToken _cacheLoadingCancellationToken;
        private readonly Func<long> _photoDnaDistanceThreshold;
        private readonly IMediaCategorizationListService _mediaCategorizationListService;

        public MediaCategorizerFactory(
            IHashListDbManager hashListDbManager,
            ILogger logger,
            CancellationToken cacheLoadingCancellationToken,
            Func<long> photoDnaDistanceThreshold,
            IMediaCategorizationListService mediaCategorizationListService)
        {
            _hashListDbManager = hashListDbManager ?? throw new ArgumentNullException(nameof(hashListDbManager));
            _logger = logger;
            _cacheLoadingCancellationToken = cacheLoadingCancellationToken;
            _photoDnaDistanceThreshold = photoDnaDistanceThreshold;
            _mediaCategorizationListService = mediaCategorizationListService;
        }

        public IMediaCategorizer Create(IEnumerable<IHashset> enabledHashSets, bool isPhotoDnaEnabled)
        {
            _cacheLoadingCancellationToken.ThrowIfCancellationRequested();
            return new MediaCategorizer(_hashListDbManager, enabledHashSets);
        }
    }
}
