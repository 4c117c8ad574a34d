/*
 * Creates OnPictureArtifactHitFoundMediaCategorizer actions that hash media hits and record their
 * categories in a case. The constructor stores the hash sets, PhotoDNA flag and batching settings
 * and builds one MediaCategorizerFactory from the hash list manager, distance threshold and list
 * service. Each Create call loads the mapping from media category hash sets to ids for the given
 * manager provider and builds the hash provider chain. It then builds a case writer bound to the
 * data store, asks the shared categorizer factory for a categorizer and joins the three into a new
 * action.
 */
using Zaldaro.Contracts;
using Zaldaro.Data;
using Zaldaro.Features;
using Zaldaro.Image.Categorization.Core;
using Zaldaro.Image.Categorization.Hits.New;
using Zaldaro.Image.Categorization.Hits.New.HashProviders;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Image.Categorization.Model;
using Zaldaro.Image.Classification;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Utilities.Batch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.ImageCategorization
{
    public sealed class OnPictureArtifactHitFoundMediaCategorizerFactory : IOnArtifactHitFoundActionFactory
    {
        private readonly IScannedMediaCategoryFactory _scannedMediaCategoryFactory;
        private readonly IRequestBatcherFactory _requestBatcherFactory;
        private readonly TimeSpan _writingBatchDelay;
        private readonly int _writingBatchInputCountThreshold;

        /// <summary>
        /// Copied with ToList in the constructor, so every Create works on the same fixed list even
        /// if the caller's sequence would change or be costly to enumerate again.
        /// </summary>
        private readonly IEnumerable<IHashset>
            _enabledHashSets;

        private readonly IMediaCategorizerFactory _mediaCategorizerFactory;
        /// <summary>
        /// Passed to both the hash provider factory and the categorizer factory in Create, so
        /// hashing and categorization agree on whether PhotoDNA is used.
        /// </summary>
        private readonly bool _isPhotoDnaEnabled;
        private readonly CancellationToken _cacheLoadingCancellationToken;
        private readonly IHashListDbManager _hashListDbManager;
        private readonly IFeatureManager _featureManager;
        private readonly IMediaCategorizationListService _mediaCategorizationListProviderService;
        private readonly ILogger _logger;

        public OnPictureArtifactHitFoundMediaCategorizerFactory(
            IFeatureManager featureManager,
            IScannedMediaCategoryFactory scannedMediaCategoryFactory,
            IHashListDbManager hashListDbManager,
            IEnumerable<IHashset> enabledHashSets,
            ILogger logger,
            bool isPhotoDnaEnabled,
            CancellationToken cacheLoadingCancellationToken,
            IRequestBatcherFactory requestBatcherFactory,
            TimeSpan writingBatchDelay,
            int writingBatchInputCountThreshold,
            Func<long> pdnaDistanceThreshold,
            IMediaCategorizationListService mediaCategorizationListService)
        {
            // Only these six arguments are checked; the PhotoDNA flag, token, batch values,
            // threshold delegate and list service are stored as given.
            Contract.RequireNotNull(featureManager, nameof(featureManager));
            Contract.RequireNotNull(scannedMediaCategoryFactory, nameof(scannedMediaCategoryFactory));
            Contract.RequireNotNull(hashListDbManager, nameof(hashListDbManager));
            Contract.RequireNotNull(enabledHashSets, nameof(enabledHashSets));
            Contract.RequireNotNull(logger, nameof(logger));
            Contract.RequireNotNull(requestBatcherFactory, nameof(requestBatcherFactory));

            _featureManager = featureManager;
            _scannedMediaCategoryFactory = scannedMediaCategoryFactory;
            _hashListDbManager = hashListDbManager;
            _requestBatcherFactory = requestBatcherFactory;
            _writingBatchDelay = writingBatchDelay;
            _writingBatchInputCountThreshold = writingBatchInputCountThreshold;
            _enabledHashSets = enabledHashSets.ToList();

            _isPhotoDnaEnabled = isPhotoDnaEnabled;
            _cacheLoadingCancellationToken = cacheLoadingCancellationToken;
            _mediaCategorizationListProviderService = mediaCategorizationListService;
            _logger = logger;

            // Built once here and reused by every Create call, so the hash list manager, cache
            // loading token, distance threshold and list service are shared by all actions.
            _mediaCategorizerFactory = new MediaCategorizerFactory(
                hashListDbManager,
                logger,
                cacheLoadingCancellationToken,
                pdnaDistanceThreshold,
                mediaCategorizationListService);
        }

        /// <summary>
        /// The hash set mapping, hash providers and case writer are built fresh for each manager
        /// provider and data store; only the categorizer factory is shared.
        /// </summary>
        public IOnArtifactHitFoundAction Create(IManagerProvider managerProvider, IDataStore dataStore)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(dataStore, nameof(dataStore));

            // The mapping comes from this provider's MediaCategoryManager and the enabled hash
            // sets, and the case writer below needs it to link written categories to hash sets.
            var mediaCategoryHashSetInitializer = new MediaHashSetInitializer(managerProvider.MediaCategoryManager);
            var mediaCategoryHashSetIdMapping = mediaCategoryHashSetInitializer.LoadMediaCategoryHashSetsMapping(_enabledHashSets);
            // Fragment streams and stored hash values are the two sources the hash provider
            // factories draw on when hashing a hit.
            var fragmentContentStreamProvider = new MediaFragmentContentStreamProvider(new MediaFragmentsExtractor());
            var fragmentHashValueExtractor = new FragmentHashValueExtractor();
            var hashProviderFactoryFactory = new MediaHitHashProviderFactoryFactory(
                fragmentContentStreamProvider,
                fragmentHashValueExtractor,
                _isPhotoDnaEnabled,
                _logger);

            // Receives the same batching delay and threshold as every other writer from this
            // factory, together with the hash set mapping loaded above.
            var mediaCategorizationCaseWriter = new MediaCategorizationCaseWriter(
                dataStore,
                managerProvider.MediaCategoryManager,
                _hashListDbManager,
                _scannedMediaCategoryFactory,
                _requestBatcherFactory,
                mediaCategoryHashSetIdMapping,
                _writingBatchDelay,
                _writingBatchInputCountThreshold);

            // The categorizer receives the same enabled hash sets and PhotoDNA flag used to
            // configure the hash providers above.
            var mediaCategorizer =
                _mediaCategorizerFactory.Create(
                    _enabledHashSets,
                    _isPhotoDnaEnabled);

            // The action owns the case writer and disposes it; the categorizer and hash provider
            // factory factory are passed in without being disposed by it.
            return new OnPictureArtifactHitFoundMediaCategorizer(
                mediaCategorizationCaseWriter,
                mediaCategorizer,
                hashProviderFactoryFactory);
        }
    }
}
