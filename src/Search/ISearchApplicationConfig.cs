/*
 * Declares read-only search configuration for the application: the analyzer list, artifacts
 * grouped by platform, the application name, imaging and image-verifier services, a temp folder
 * path and a scan definition serializer.
 */
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Analyzers;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Common.Interfaces.ImageVerifier;
using Zaldaro.Engine.Common.SearchDefinitions.JsonConverters;
using Zaldaro.Artifacts.Api.Engine.Options;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Artifacts.Api;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISearchApplicationConfig
	{
		IReadOnlyList<IAnalyzer> AllAnalyzers { get; }

		IReadOnlyDictionary<Platform, IList<IArtifact>> AllArtifacts { get; }

		string ApplicationName { get; }

		IDynamicImager DynamicImager { get; }

		IImageVerifierFactory ImageVerifierFactory { get; }

		string TempFolderPath { get; }

		IScanDefinitionSerializer ScanDefinitionSerializer { get; }
	}

}
