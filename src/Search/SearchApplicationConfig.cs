/*
 * Groups application-wide search services and settings into one object passed around as
 * ISearchApplicationConfig. This covers naming and the temp location, image verification and
 * dynamic imaging, the full artifact and analyzer catalogues, and scan definition serialization.
 * Every value is fixed at construction.
 */
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Analyzers;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Common.Interfaces.ImageVerifier;
using Zaldaro.Engine.Common.Search.Legacy;
using Zaldaro.Engine.Common.SearchDefinitions.JsonConverters;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class SearchApplicationConfig : ISearchApplicationConfig
    {
        /// <summary>
        /// Stores each argument as given, with no null checks; the artifact dictionary and analyzer
        /// list are held as the same references.
        /// </summary>
        public SearchApplicationConfig(
            string applicationName,
            string tempFolderPath,
            IImageVerifierFactory imageVerifierFactory,
            IDynamicImager dynamicImager,
            IReadOnlyDictionary<Platform, IList<IArtifact>> allArtifacts,
            IReadOnlyList<IAnalyzer> allAnalyzers,
            IScanDefinitionSerializer scanDefinitionSerializer
            )
        {
            ApplicationName = applicationName;
            TempFolderPath = tempFolderPath;
            ImageVerifierFactory = imageVerifierFactory;
            DynamicImager = dynamicImager;
            AllArtifacts = allArtifacts;
            AllAnalyzers = allAnalyzers;
            ScanDefinitionSerializer = scanDefinitionSerializer;
        }

        public string ApplicationName { get; }

        public string TempFolderPath { get; }

        public IImageVerifierFactory ImageVerifierFactory { get; }

        public IDynamicImager DynamicImager { get; }

        /// <summary>
        /// Keyed by platform; each value holds the artifacts registered for that platform.
        /// </summary>
        public IReadOnlyDictionary<Platform, IList<IArtifact>> AllArtifacts { get; }

        public IReadOnlyList<IAnalyzer> AllAnalyzers { get; }

        public IScanDefinitionSerializer ScanDefinitionSerializer { get; }
    }
}
