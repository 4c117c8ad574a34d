/*
 * Holds the services and settings that a search run needs, built once by constructor injection and
 * then exposed only through get-only properties. Nothing is created, combined or computed here:
 * each constructor argument is stored exactly as passed, so consumers that read the same property
 * share one instance for the object's lifetime. Only seven of the arguments are checked for null.
 * The rest are stored unchecked, so a consumer of those properties cannot assume they are
 * non-null. Because the values cannot be replaced after construction, changing a service for a run
 * means building a new configuration.
 */
using System.Collections.Generic;
using Zaldaro.Contracts;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Decryption;
using Zaldaro.Engine.Common.IPC;
using Zaldaro.Engine.Common.Search.Acquisition;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Engine.Daf.Utilities;
using Zaldaro.Features;
using Zaldaro.Analytics;
using Zaldaro.Axiom.Common.Api.CaseWriting;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Licensing.Interfaces;
using Zaldaro.Logging;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Monads;
using Zaldaro.Matching.Api;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class ApplicationConfiguration : IApplicationConfiguration
    {
        /// <summary>
        /// Six parameters share the ILogger type: the device activity, application, artifact, IPC,
        /// file and error loggers. They are told apart only by position, so passing two of them in
        /// swapped order still compiles but routes log output to the wrong logger. Naming the
        /// arguments at call sites avoids this.
        /// </summary>
        public ApplicationConfiguration(
            ISearchApplicationConfig searchApplicationConfig,
            IAcquisitionEngine acquisitionEngine,
            ISourceDecryptionManager sourceDecryptionManager,
            ILogger deviceActivityLogger,
            IApplicationSettings applicationSettings,
            ILicenseManager licenseManager,
            IEngineTelemetryManager telemetry,
            IYaraTelemetryManager yaraTelemetry,
            ISourceKeyGenerator sourceKeyGenerator,
            IFeatureManager featureManager,
            IVersionHelper versionHelper,
            IOptionsManager optionsManager,
            ISearchEngineImagingController searchEngineImagingController,
            ISearchDefinitionStatusUpdater searchDefinitionStatusUpdater,
            IAppFinderList appFinder,
            ISearchEnvironmentBuilder searchEnvironmentBuilder,
            IHunterSearchManagerFactory hunterSearchManagerFactory,
            ISpecialSourceRepository specialSourceRepository,
            ILogger applicationLogger,
            ILogger artifactLogger,
            ILogger ipcLogger,
            ILogger fileLogger,
            ILogger errorLogger,
            IFileLoggerHelper fileLoggerHelper,
            IIpcManager ipcManager,
            ICaseSummary caseSummary,
            IReadOnlyList<ICaseSummaryWriter> caseSummaryWriters,
            IImageSearchDefinitionFactory imageSearchDefinitionFactory,
            IMemorySearcherFactory memorySearcherFactory,
            IDafPersistenceHelper dafPersistenceHelper,
            IEncryptionChecker encryptionChecker,
            IOptional<string> hashListDatabaseLocation,
            IArtifactVersionCacheFactory artifactVersionCacheFactory,
            ISourceHelperFactory sourceHelperFactory,
            IFragmentSourceHelperFactory fragmentSourceHelperFactory,
            IHitConverterFactory hitConverterFactory,
            ISharedEngineHitsCollection sharedHitsCollection,
            IReadOnlyCollection<string> loadedArtifactAssemblies,
            IAncillaryWriter ancillaryWriter)
        {
            // Only these seven dependencies are rejected when null. HashListDatabaseLocation
            // itself must be non-null, but as an IOptional it may still hold no value, and readers
            // have to check for that case rather than for null.
            Contract.RequireNotNull(hashListDatabaseLocation, nameof(hashListDatabaseLocation));
            Contract.RequireNotNull(artifactVersionCacheFactory, nameof(artifactVersionCacheFactory));
            Contract.RequireNotNull(sourceHelperFactory, nameof(sourceHelperFactory));
            Contract.RequireNotNull(fragmentSourceHelperFactory, nameof(fragmentSourceHelperFactory));
            Contract.RequireNotNull(hitConverterFactory, nameof(hitConverterFactory));
            Contract.RequireNotNull(sharedHitsCollection, nameof(sharedHitsCollection));
            Contract.RequireNotNull(ancillaryWriter, nameof(ancillaryWriter));
            
            // The assignments have no order dependency between them. SearchDefinitionStatusUpdater
            // is set last even though it is an earlier parameter, and moving any of these lines
            // changes nothing.
            this.SearchApplicationConfig = searchApplicationConfig;
            this.AcquisitionEngine = acquisitionEngine;
            this.SourceDecryptionManager = sourceDecryptionManager;
            this.DeviceActivityLogger = deviceActivityLogger;
            ApplicationSettings = applicationSettings;
            this.LicenseManager = licenseManager;
            this.Telemetry = telemetry;
            this.YaraTelemetry = yaraTelemetry;
            this.SourceKeyGenerator = sourceKeyGenerator;
            this.FeatureManager = featureManager;
            VersionHelper = versionHelper;
            OptionsManager = optionsManager;
            SearchEngineImagingController = searchEngineImagingController;
            AppFinder = appFinder;
            SearchEnvironmentBuilder = searchEnvironmentBuilder;
            HunterSearchManagerFactory = hunterSearchManagerFactory;
            SpecialSourceRepository = specialSourceRepository;
            ApplicationLogger = applicationLogger;
            ArtifactLogger = artifactLogger;
            IpcLogger = ipcLogger;
            FileLogger = fileLogger;
            ErrorLogger = errorLogger;
            FileLoggerHelper = fileLoggerHelper;
            IpcManager = ipcManager;
            CaseSummary = caseSummary;
            CaseSummaryWriters = caseSummaryWriters;
            ImageSearchDefinitionFactory = imageSearchDefinitionFactory;
            MemorySearcherFactory = memorySearcherFactory;
            DafPersistenceHelper = dafPersistenceHelper;
            EncryptionChecker = encryptionChecker;
            HashListDatabaseLocation = hashListDatabaseLocation;
            ArtifactVersionCacheFactory = artifactVersionCacheFactory;
            SourceHelperFactory = sourceHelperFactory;
            FragmentSourceHelperFactory = fragmentSourceHelperFactory;
            HitConverterFactory = hitConverterFactory;
            SharedHitsCollection = sharedHitsCollection;
            LoadedArtifactAssemblies = loadedArtifactAssemblies;
            AncillaryWriter = ancillaryWriter;
            SearchDefinitionStatusUpdater = searchDefinitionStatusUpdater;
        }

        /// <summary>
        /// The list of case summary writers is kept as the same read-only list instance the caller
        /// passed, not a copy.
        /// </summary>
        public IReadOnlyList<ICaseSummaryWriter> CaseSummaryWriters { get; }

        public ICaseSummary CaseSummary { get; }

        public IImageSearchDefinitionFactory ImageSearchDefinitionFactory { get; }

        public ISearchApplicationConfig SearchApplicationConfig { get; }

        public IAcquisitionEngine AcquisitionEngine { get; }

        public ISourceDecryptionManager SourceDecryptionManager { get; }

        public ILogger DeviceActivityLogger { get; }

        public IApplicationSettings ApplicationSettings { get; }

        public ILicenseManager LicenseManager { get; }

        public IEngineTelemetryManager Telemetry { get; }

        public IYaraTelemetryManager YaraTelemetry { get; }

        public ISourceKeyGenerator SourceKeyGenerator { get; }

        public IFeatureManager FeatureManager { get; }

        public IVersionHelper VersionHelper { get; }

        public IOptionsManager OptionsManager { get; }

        public ISearchEngineImagingController SearchEngineImagingController { get; }

        public IAppFinderList AppFinder { get; }

        public ISearchEnvironmentBuilder SearchEnvironmentBuilder { get; }

        public ISearchDefinitionStatusUpdater SearchDefinitionStatusUpdater { get; }

        public IHunterSearchManagerFactory HunterSearchManagerFactory { get; }

        public ISpecialSourceRepository SpecialSourceRepository { get; }

        public ILogger ApplicationLogger { get; }

        public ILogger ArtifactLogger { get; }
        
        public ILogger IpcLogger { get; }

        public ILogger FileLogger { get; }

        public ILogger ErrorLogger { get; }

        public IFileLoggerHelper FileLoggerHelper { get; }

        public IIpcManager IpcManager { get; }

        public IMemorySearcherFactory MemorySearcherFactory { get; }

        public IDafPersistenceHelper DafPersistenceHelper { get; }

        public IEncryptionChecker EncryptionChecker { get; }

        /// <summary>
        /// Readers should test whether this optional holds a location before using it. The
        /// constructor guarantees only that the wrapper exists, not that it holds a value.
        /// </summary>
        public IOptional<string> HashListDatabaseLocation { get; }

        public IArtifactVersionCacheFactory ArtifactVersionCacheFactory { get; }

        public ISourceHelperFactory SourceHelperFactory { get; }

        public IFragmentSourceHelperFactory FragmentSourceHelperFactory { get; }

        public IHitConverterFactory HitConverterFactory { get; }

        public ISharedEngineHitsCollection SharedHitsCollection { get; }

        /// <summary>
        /// This value was not null-checked at construction, so it may be null if the caller passed
        /// null.
        /// </summary>
        public IReadOnlyCollection<string> LoadedArtifactAssemblies { get; }

        /// <summary>
        /// AncillaryWriter is one of the null-checked dependencies, so callers can invoke it
        /// directly without a guard.
        /// </summary>
        public IAncillaryWriter AncillaryWriter { get; }
    }
}
