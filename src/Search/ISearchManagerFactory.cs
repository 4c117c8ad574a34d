/*
 * Declares a factory whose single Create method builds an ISearchManager, so long-lived
 * dependencies go to Create while per-scan inputs go to ISearchManager.DoSearching. The parameters
 * cover artifacts by platform, scan state and license monitoring, the case summary, telemetry,
 * performance metrics and stopwatches, and the memory searcher and searcher factories. They also
 * cover options, features, encryption checks, system resources, three loggers, file logging, disk,
 * source and fragment helpers, status control, pattern engines, image utilities, version caching,
 * preprocessing, keychain and keystore feature factories, symlink parsing and hit filters.
 */
using System.Collections.Generic;
using DiscUtils;
using Zaldaro.Analytics;
using Zaldaro.Artifacts.Api;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.PreProcessing;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search.Profiling.Performance;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Engine.Features.AndroidKeystore;
using Zaldaro.Engine.Features.AppleKeychain;
using Zaldaro.Engine.Profiling;
using Zaldaro.Features;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Logging;
using Zaldaro.Matching.Api;
using Zaldaro.Utilities;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISearchManagerFactory
	{
		/// <summary>
		/// The three ILogger parameters, for artifacts, the application and source errors, are
		/// separate, so each can be routed to its own output.
		/// </summary>
		ISearchManager Create(
			IReadOnlyDictionary<Platform, IList<IArtifact>> allArtifacts,
			IScanStateManager scanStateManager,
			IScanStateLicenseMonitor scanStateLicenseMonitor,
			ICaseSummary caseSummary,
			IEngineTelemetryManager engineTelemetryManager,
			IPerformanceMetricsManager performanceMetrics,
			IExecutionStopwatchFactory executionStopwatchFactory,
			IMemorySearcherFactory memorySearcherFactory,
			IOptionsManager optionsManager,
			IFeatureManager featureManager,
			IEncryptionChecker encryptionChecker,
			ISystemResources systemResources,
			IVersionHelper versionHelper,
			ILogger artifactLogger,
			ILogger applicationLogger,
			ILogger sourceErrorLogger,
			IFileLoggerHelper fileLoggerHelper,
			ISearcherFactoryFactory searcherFactoryFactory,
			IDiskModelFactory diskModelFactory,
			ISourceHelperFactory sourceHelperFactory,
			IFragmentSourceHelperFactory fragmentSourceHelperFactory,
			IEngineSearchStatusController searchStatusController,
			IPatternEngineBuilderFactory patternEngineBuilderFactory,
			IImageUtilities imageUtilities,
			IArtifactVersionCacheFactory artifactVersionCacheFactory,
			IPreProcessingEngine preProcessingEngine,
			IIosPreProcessedKeychainFeatureFactory iosPreProcessedKeychainFeatureFactory,
			IAndroidPreProcessedKeystoreFeatureFactory androidPreProcessedKeystoreFeatureFactory,
			ISymLinkParser symLinkParser,
			IReadOnlyList<IArtifactHitFilter> artifactHitFilters);
	}
}
