using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Application.Ief.Case;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.Search;
using Zaldaro.FileHashing.Model;
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Model.Case;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Utilities.Monads;
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.SearchDefinitions {
    /// <summary>
    /// All settings for one scan, covering every search definition within it.
    /// </summary>
    public interface IScanDefinition {
        IEnumerable<ISearchDefinition> SearchDefinitions { get; }

        /// <summary>
        /// All search definitions that are targeting an encrypted volume
        /// </summary>
        IEnumerable<ISearchDefinition> EncryptedSearchDefinitions { get; }

        /// <summary>
        /// Artifact profile applied when no per-definition selection is made.
        /// </summary>
        Guid SelectedArtifactProfileId { get; set; }
        Zaldaro.Application.Ief.Case.ICaseInfo CaseInfo { get; }

        IEnumerable<IAcquireImagingSearchDefinition> AcquireImagingSearchDefinitions { get; set; }

        /// <summary>
        /// Artifact tags per platform
        /// </summary>
        Dictionary<Platform, IEnumerable<string>> ArtifactTagsByPlatform { get; }

        /// <summary>
        ///     Least specific scan options, users cannot override these
        /// </summary>
        SearchOptions SearchOptions { get; }

        /// <summary>
        /// Hash categories to apply during physical acquisition
        /// </summary>
        [Obsolete("AXP-4347: Use EnabledHashsets instead")]
        IEnumerable<string> HashCategories { get; }

        /// <summary>
        /// Hash sets used in place of the obsolete HashCategories.
        /// </summary>
        IEnumerable<Guid> EnabledHashSets { get; }

        /// <summary>
        /// List of selected chat classifier models. If empty, all should be selected
        /// </summary>
        IEnumerable<string> SelectedChatClassifiers { get; set; }

        /// <summary>
        /// List of selected picture classifier models. If empty, all should be selected
        /// </summary>
        IEnumerable<string> SelectedPictureClassifiers { get; set; }

        /// <summary>
        ///     Mobile backlog items to search
        /// </summary>
        Dictionary<Platform, BacklogItem> BacklogItemsToSearch { get; }

        /// <summary>
        ///     Keywords to search for during the scan
        /// </summary>
        IEnumerable<Keyword> Keywords { get; }

        /// <summary>
        ///     KeywordSearchType for the scan
        /// </summary>
        KeywordSearchType KeywordSearchType { get; }

        /// <summary>
        ///     Paths to yara rule files to execute during scan
        /// </summary>
        IEnumerable<string> YaraRuleFilePaths { get; }

        /// <summary>
        /// Files that supply extra keywords besides Keywords.
        /// </summary>
        IEnumerable<KeywordFile> KeywordFiles { get; }

        /// <summary>
        /// Keywords that identify content that should be marked as privileged
        /// and should not be included in reporting.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        IEnumerable<TaggableKeyword> PrivilegedContentKeywords { get; }

        /// <summary>
        /// The PrivilegedContentMode. It tells how much Privileged artifacts will we collect.
        /// All, Only, or None.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        PrivilegedContentMode? PrivilegedContentMode { get; }

        /// <summary>
        ///     Alerts to look for during the Scan
        /// </summary>
        IEnumerable<SearchAlert> SearchAlerts { get; }

        /// <summary>
        ///     Per-scan list of options which configure searching,
        ///     these options are specific to the scan and reset after a
        ///     scan currently.
        /// </summary>
        IOptionsManager OptionsManager { get; }

        /// <summary>
        ///     Global options set for the searching mode.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///          These should only be set right before searching and the original state
        ///          should be recovered after the scan/searching have completed.  These options
        ///          are not meant to be serialized, they are only for informational display using the
        ///          UI.
        ///     </para>
        ///     <para>
        ///          For example: if a scan for some reason opts in to OCR without the options being set second
        ///          change OCR at the user level then the user version of the scan will not inherit the OCR
        ///          option when in the event the scan is serialized.
        ///     </para>
        ///     <para>
        ///          FurtherMore: an option being set scanwide such as OCR would be
        ///          a sign that a search definition contained either a file or extension that would warrant
        ///          OCR processing to be enabled.
        ///     </para>
        /// </remarks>
        IOptionsManager SearchOptionsManagers { get; }

        /// <summary>
        ///     A human-readable qualitative string value to express the
        ///     OCR coverage of a scan relative to total image size.
        /// </summary>
        string OcrStatusDescription { get; set; }

        /// <summary>
        /// Limit on how deep containers nested in containers are opened, and so on how far
        /// backlogging recurses.
        /// </summary>
        uint MaxNestedContainerDepth { get; }

        /// <summary>
        /// File path to the custom file type artifact definition file.
        /// </summary>
        string CustomFileTypeArtifactFilePath { get; }

        /// <summary>
        /// Ordered dictionary of platform to available artifacts
        /// </summary>
        IReadOnlyDictionary<Platform, IList<IArtifact>> ArtifactSelection { get; }

        /// <summary>
        /// Additional information about the case as it pertains to the scan definition should be captured here
        /// </summary>
        [JsonIgnore]
        ICaseDetails CaseDetails { get; }

        /// <summary>
        /// Scan-wide mode and time window; each search definition carries its own copy of these.
        /// </summary>
        SearchingMode SearchingMode { get; set; }
        DateTime? TimeWindowStart { get; set; }
        DateTime? TimeWindowEnd { get; set; }
        bool IncludeNoDateTimeHits { get; set; }
        /// <summary>
        /// True when file-based encryption applies to the scan.
        /// </summary>
        bool FileBasedEncryption { get; }

        bool MitreAttackEnabled { get; }
    }
}
