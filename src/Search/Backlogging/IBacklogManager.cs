/*
 * Declares one operation over backlogged search definitions for a scan, and its parameter list
 * shows what that step draws on. It takes the case writer and scan information, hashing options, a
 * hunter search manager, the backlogger, a source reloader and the file systems to revisit. It
 * also takes an ExifTool service, artifacts by platform, and decryption, derived-definition, atlas
 * and feature services.
 */
using Zaldaro.Analytics;
using Zaldaro.Application.Ief.Api.Search;
using DiscUtils;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Acquisition;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Features;
using Zaldaro.Io.Encryption.Api;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Zaldaro.Data;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Atlas;
using Zaldaro.Engine.Common.Decryption;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Matching.Api;
using Zaldaro.Artifacts.Api;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Features.ExifTool;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Search.Backlogging
{
	public interface IBacklogManager
	{
		/// <summary>
		/// The backlogged definitions arrive as a ConcurrentQueue and the file systems as a List,
		/// not as read-only views, so the signature lets the implementation change them.
		/// </summary>
		void ProcessSearchDefinitionBacklogItems(
			IScanDefinition scanDefinition,
			IPlatformTranslator platformTranslator,
			ICaseWriter caseWriter,
			IScanInformation<ISource> scanInfo,
			FileHashListOptions fileHashListOptions,
			ContextFactory contextFactory,
			IHunterSearchManager hunterSearchManager,
			ISearchBacklogger searchBacklogger,
			ISourceReloader sourceReloader,
			List<IFileSystem> backlogFilesystems,
			IExifToolService globalExifToolService,
			ConcurrentQueue<ISearchDefinition> backloggedSearchDefinitions,
			IReadOnlyDictionary<Platform, IList<IArtifact>> artifactsToSearchFor,
			IDecryptionManager decryptionManager,
			IDerivedSearchDefinitionManager derivedSearchDefinitionManager,
			IAtlasWrapper atlasWrapper,
			IFeatureManager featureManager);
	}
}
