/*
 * Holds one scan's settings: the evidence to search, the artifacts and tags chosen per platform,
 * hash sets, keywords and other search options. Most members are plain settable properties, and
 * the constructor gives the collections and option objects non-null defaults. Artifact tags are
 * worked out from the artifact selection: setting ArtifactSelection clears the cached tag
 * dictionary, and each read of ArtifactTagsByPlatform rebuilds the entries for the selected
 * platforms and adds an empty entry for every other platform.
 */
namespace Zaldaro.Engine.Common.SearchDefinitions
{
    using Zaldaro.Axiom.Api.Translators;
    using Zaldaro.Axiom.Common.Keywords;
    using Zaldaro.Axiom.Platform.Api;
    using Zaldaro.Engine.Artifacts.Options;
    using Zaldaro.Engine.Common.Search;
    using Zaldaro.Artifacts.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Zaldaro.Artifacts.Api.Metadata;
    using Zaldaro.Application.Ief.Case;
    using Zaldaro.Model.Case;
    using Newtonsoft.Json;

    /// <summary>
    /// Definition for searching an indivual evidence file or content.
    /// </summary>
    public sealed class ScanDefinition : IScanDefinition
    {
        /// <summary>
        /// Maps each artifact's platform onto the engine's Platform flags, so
        /// ArtifactTagsByPlatform can match artifacts to a platform key.
        /// </summary>
        private readonly IPlatformTranslator _platformTranslator;
        /// <summary>
        /// Cached tag dictionary, rebuilt lazily by the ArtifactTagsByPlatform getter and reset to
        /// null whenever ArtifactSelection is assigned.
        /// </summary>
        private Dictionary<Platform, IEnumerable<string>> _artifactTagsByPlatform;
        private IReadOnlyDictionary<Platform, IList<IArtifact>> _artifactSelection;
        /// <summary>
        /// Always holds an array or an empty sequence, never null, because the EnabledHashSets
        /// setter replaces null with an empty set.
        /// </summary>
        private IEnumerable<Guid> _enabledHashSets;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanDefinition"/> class.
        /// </summary>
        public ScanDefinition()
            : this(Array.Empty<IAcquireImagingSearchDefinition>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanDefinition"/> class.
        /// </summary>
        /// <param name="acquireImagingSearchDefinitions"><see cref="IAcquireImagingSearchDefinition"/> instances.</param>
        public ScanDefinition(IEnumerable<IAcquireImagingSearchDefinition> acquireImagingSearchDefinitions)
        {
            // Defaults so that callers can read CaseInfo and SearchOptions without null checks.
            this.CaseInfo = new CaseInfo();
            this.SearchOptions = new SearchOptions();
            // A null argument becomes an empty sequence, so AcquireImagingSearchDefinitions is
            // never null after construction.
            this.AcquireImagingSearchDefinitions = acquireImagingSearchDefinitions ?? Array.Empty<IAcquireImagingSearchDefinition>();
            this.SearchDefinitions = Array.Empty<SearchDefinition>();
            this.EncryptedSearchDefinitions = Array.Empty<SearchDefinition>();

            _enabledHashSets = Enumerable.Empty<Guid>();

            // Default nesting limit for containers opened inside other containers; callers may
            // change it.
            this.MaxNestedContainerDepth = 5;
            this.CustomFileTypeArtifactFilePath = string.Empty;
            _enabledHashSets = System.Linq.Enumerable.Empty<Guid>();
            this.IsProfileSelected = false;

            _platformTranslator = new ArtifactPlatformTranslator();
        }

        /// <inheritdoc cref="IScanDefinition.SearchDefinitions" />
        public IEnumerable<ISearchDefinition> SearchDefinitions { get; set; }

        /// <inheritdoc cref="IScanDefinition.EncryptedSearchDefinitions" />
        public IEnumerable<ISearchDefinition> EncryptedSearchDefinitions { get; set; }

        /// <summary>
        /// Gets or sets the Selected Artifact Profile GUID.
        /// </summary>
        public Guid SelectedArtifactProfileId { get; set; }

        /// <inheritdoc cref="IScanDefinition.CaseInfo" />
        public Zaldaro.Application.Ief.Case.ICaseInfo CaseInfo { get; set; }

        /// <inheritdoc cref="IScanDefinition.AcquireImagingSearchDefinitions" />
        public IEnumerable<IAcquireImagingSearchDefinition> AcquireImagingSearchDefinitions { get; set; }

        /// <inheritdoc cref="IScanDefinition.ArtifactTagsByPlatform" />
        public Dictionary<Platform, IEnumerable<string>> ArtifactTagsByPlatform
        {
            get
            {
                // Created on first read, or again after ArtifactSelection was assigned, which
                // nulls the cache.
                if (_artifactTagsByPlatform == null)
                {
                    _artifactTagsByPlatform = new Dictionary<Platform, IEnumerable<string>>();
                }

                if (this.ArtifactSelection != null)
                {
                    foreach (var platform in this.ArtifactSelection.Keys)
                    {
                        // Keeps only artifacts whose translated platform contains every bit of the
                        // key; for example, key bits 0b01 with artifact bits 0b11 give 0b01 and
                        // match, while artifact bits 0b10 give 0 and are dropped. The query is
                        // deferred, so it reads the selection list when enumerated, and Distinct
                        // drops repeated command-line names.
                        _artifactTagsByPlatform[platform] = this.ArtifactSelection[platform]
                            .Where(a => (this._platformTranslator.ToEngineType(a.Platform) & platform) == platform)
                            .Select(a => a.Application.CommandLineName)
                            .Distinct();
                    }
                }

                // Fills any platform missing from the selection with an empty list, so callers can
                // index any contained platform without a KeyNotFoundException.
                foreach (Platform platform in PlatformExtensions.ContainedPlatforms(Platform.ALL))
                {
                    if (!_artifactTagsByPlatform.ContainsKey(platform))
                    {
                        _artifactTagsByPlatform[platform] = new List<string>();
                    }
                }

                return _artifactTagsByPlatform;
            }
            // The assigned dictionary itself becomes the cache, so the next read writes selection
            // entries and empty platform entries straight into it.
            set => _artifactTagsByPlatform = value;
        }

        /// <inheritdoc cref="IScanDefinition.SearchOptions" />
        public SearchOptions SearchOptions { get; set; }

        /// <inheritdoc cref="IScanDefinition.HashCategories" />
        [Obsolete("AXP-4347: Use EnabledHashsets instead")]
        public IEnumerable<string> HashCategories { get; set; }

        /// <inheritdoc cref="IScanDefinition.EnabledHashSets" />
        public IEnumerable<Guid> EnabledHashSets
        {
            get => _enabledHashSets;
            // ToArray takes a snapshot, so later changes to the caller's collection do not show
            // here.
            set => _enabledHashSets = (value ?? Enumerable.Empty<Guid>()).ToArray();
        }

        /// <inheritdoc cref="IScanDefinition.SelectedChatClassifiers" />
        public IEnumerable<string> SelectedChatClassifiers { get; set; }

        /// <inheritdoc cref="IScanDefinition.SelectedPictureClassifiers" />
        public IEnumerable<string> SelectedPictureClassifiers { get; set; }

        /// <inheritdoc cref="IScanDefinition.BacklogItemsToSearch" />
        public Dictionary<Platform, BacklogItem> BacklogItemsToSearch { get; set; }

        /// <inheritdoc cref="IScanDefinition.Keywords" />
        public IEnumerable<Keyword> Keywords { get; set; }

        /// <inheritdoc cref="IScanDefinition.KeywordSearchType" />
        public KeywordSearchType KeywordSearchType { get; set; }

        /// <inheritdoc cref="IScanDefinition.KeywordFiles" />
        public IEnumerable<KeywordFile> KeywordFiles { get; set; }

        /// <inheritdoc cref="IScanDefinition.PrivilegedContentKeywords" />
        public IEnumerable<TaggableKeyword> PrivilegedContentKeywords { get; set; }

        /// <inheritdoc cref="IScanDefinition.PrivilegedContentMode" />
        public PrivilegedContentMode? PrivilegedContentMode { get; set; }

        /// <inheritdoc cref="IScanDefinition.YaraRuleFilePaths" />
        public IEnumerable<string> YaraRuleFilePaths { get; set; }

        /// <inheritdoc cref="IScanDefinition.SearchAlerts" />
        public IEnumerable<SearchAlert> SearchAlerts { get; set; }

        /// <inheritdoc cref="IScanDefinition.OptionsManager" />
        public IOptionsManager OptionsManager { get; set; }

        /// <inheritdoc cref="IScanDefinition.OcrStatusDescription" />
        public string OcrStatusDescription { get; set; }

        /// <inheritdoc cref="IScanDefinition.MaxNestedContainerDepth" />
        public uint MaxNestedContainerDepth { get; set; }

        /// <inheritdoc cref="IScanDefinition.CustomFileTypeArtifactFilePath" />
        public string CustomFileTypeArtifactFilePath { get; set; }

        /// <inheritdoc cref="IScanDefinition.SearchOptionsManagers" />
        [Obsolete]
        [JsonConverter(typeof(OptionsManager.LegacyOptionsManagerSerializer))]
        public IOptionsManager SearchOptionsManagers { get; set; }

        /// <inheritdoc cref="IScanDefinition.ArtifactSelection" />
        [JsonIgnore]
        public IReadOnlyDictionary<Platform, IList<IArtifact>> ArtifactSelection
        {
            get => _artifactSelection;
            set
            {
                // Clearing the cache makes the next tag read start from a new dictionary, so
                // platforms left out of the new selection do not keep tags from an earlier
                // selection or from a dictionary assigned earlier.
                _artifactTagsByPlatform = null;
                _artifactSelection = value;
            }
        }

        /// <inheritdoc cref="IScanDefinition.CaseDetails" />
        public ICaseDetails CaseDetails { get; set; }

        /// <inheritdoc cref="IScanDefinition.IsProfileSelected" />
        public bool IsProfileSelected { get; set; }

        /// <inheritdoc cref="IScanDefinition.SearchingMode" />
        public SearchingMode SearchingMode { get; set; }

        /// <inheritdoc cref="IScanDefinition.TimeWindowStart" />
        public DateTime? TimeWindowStart { get; set; }

        /// <inheritdoc cref="IScanDefinition.TimeWindowEnd" />
        public DateTime? TimeWindowEnd { get; set; }

        /// <inheritdoc cref="IScanDefinition.IncludeNoDateTimeHits" />
        public bool IncludeNoDateTimeHits { get; set; }

        /// <inheritdoc cref="IScanDefinition.FileBasedEncryption" />
        public bool FileBasedEncryption { get; set; }

        /// <inheritdoc cref="IScanDefinition.MitreAttackEnabled" />
        public bool MitreAttackEnabled { get; set; }
    }
}
