/*
 * Declares a two-level factory. ISearcherFactoryFactory takes long-lived services, among them the
 * work farm, backlogger, memory searcher factory, features, translator, logger, problem reporter,
 * scan state, disk model, file logging, pattern engine builder and symlink parser. It returns an
 * ISearcherFactory, which creates an ISearcher for a given search definition.
 */
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Features;
using Zaldaro.Matching.Api;
using Zaldaro.Io.Filesystems.Api;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Logging;
using Zaldaro.Engine.ArtifactProcessing;
using DiscUtils;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search.Backlogging;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Engine.Features.AppleKeychain;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Artifacts.Api.Engine.Options;
using Zaldaro.Engine.Features.AndroidKeystore;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISearcherFactory
	{
	    /// <summary>
	    /// The per-call inputs are the definition, a case writer, a source reloader, a read-only
	    /// options manager, and the iOS keychain and Android keystore feature factories.
	    /// </summary>
	    ISearcher CreateSearcher(ISearchDefinition searchDefinition,
			ICaseWriter caseWriter,
			ISourceReloader sourceReloader,
			IReadOnlyOptionsManager optionsManager,
			IIosPreProcessedKeychainFeatureFactory iosKeychainPreProcessingFeatureFactory,
		    IAndroidPreProcessedKeystoreFeatureFactory androidPreProcessedKeystoreFeatureFactory);
	}

	public interface ISearcherFactoryFactory
	{
		ISearcherFactory Create(IThreadWorkFarm threadWorkFarm, ISearchBacklogger searchBacklogger, IMemorySearcherFactory memorySearcherFactory, IFeatureManager featureManager,
			IPlatformTranslator platformTranslator, ILogger logger, ISourceProblemReporter sourceProblemReporter, IScanStateManager scanStateManager,
			IDiskModelFactory diskModelFactory, IFileLoggerHelper fileLoggerHelper, IPatternEngineBuilderFactory patternEngineBuilderFactory, ISymLinkParser symLinkParser);
	}
}
