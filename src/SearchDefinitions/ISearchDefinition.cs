using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Zaldaro.Volatility.Models;
using Zaldaro.Artifacts.Api;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Model.Case;
using Zaldaro.Axiom.Platform.Api;
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.SearchDefinitions {
    /// <summary>
    ///     General structure to maintain the meta-data of a search that will be occurring in a scan environment
    /// </summary>
    public interface ISearchDefinition : IEquatable<ISearchDefinition> {
        /// <summary>
        ///     An event listeners can subscribe to such that they can listen to when a child search definition is added this
        ///     search definitions
        ///     list of child search definitions
        /// </summary>
        event EventHandler<SearchDefinitionEventArgs> ChildSearchDefinitionAdded;

        /// <summary>
        ///     An event listeners can subscribe to such that they can listen to when a search definition is
        ///     replaced with another
        /// </summary>
        event EventHandler<SearchDefinitionEventArgs> SearchDefinitionReplaced;

        /// <summary>
        ///     Gets the full path of the parent source
        /// </summary>
        string ParentSourceFullPath { get; }

        /// <summary>
        ///     Guid associated with this search definition.
        ///     Used for tagging artifacts which have come from this search definition
        /// </summary>
        /// <remarks>
        ///     Used typically for matching results to connsponsing scan/search definitions
        /// </remarks>
        string Guid { get; }

        /// <summary>
        ///     Depth of search definition if it exists in the Backlog
        /// </summary>
        int BacklogDepth { get; }

        /// <summary>
        ///     Search definitions which are from the acquire device wizard
        ///     should be identified as such
        /// </summary>
        bool IsFromAcquire { get; set; }


        /// <summary>
        ///     Parent search defintion if it exists
        /// </summary>
        ISearchDefinition ParentSearchDefinition { get; set; }

        /// <summary>
        ///     Parent source, when created for a child source
        /// </summary>
        ISource ParentSource { get; set; }

        /// <summary>
        ///     Parent platform, not always available but can be deduced from information present in a source
        /// </summary>
        Platform ParentPlatform { get; }

        /// <summary>
        ///     Only applicable for windows images/memory, not mobile or other memory images
        /// </summary>
        IMemoryProfile SelectedMemoryProfile { get; }

        /// <summary>
        ///     For Windows memory or memory images this will give available profiles should the user
        ///     wish to specifically try and select a different profile thank was extracted from the memory image
        /// </summary>
        IReadOnlyCollection<IMemoryProfile> AllMemoryProfiles { get; }

        /// <summary>
        /// Whether this definition can hold iOS or Android backups, matching the MobileBackups
        /// flags.
        /// </summary>
        bool CanSearchIosBackup { get; }
        bool CanSearchAndroidBackup { get; }
        SearchLevel SearchLevel { get; }

        /// <summary>
        ///     Provides deeper backlog search items if container types are detected which have pre-defined searching
        ///     mechanisms such as: IosBackup, AndroidBackup, Zip, Rar etc
        /// </summary>
        BacklogItem BacklogItem { get; }

        /// <summary>
        ///     Subset of all backlog items to search for. This is mutually exclusive from the current instance <see cref="BacklogItem" />.
        /// </summary>
        BacklogItem BacklogItems { get; set; }

        /// <summary>
        /// Preset name; ISearchTypePresetManager maps it to a SearchLevel.
        /// </summary>
        string Preset { get; }
        ILocationInfo LocationInfo { get; set; }
        FileHashListOptions FileHashListOptions { get; set; }
        SearchDefType SearchDefinitionType { get; }
        ReadOnlyCollection<SearchType> SearchTypes { get; }
        bool AllFilesAndFolders { get; }

        /// <summary>
        ///     Gets the EncryptionType for the search definition.
        /// </summary>
        [Obsolete("AXP-2888: This information is within DecryptionContext, this is left for ease of serialization", true)]
        [JsonIgnore]
        IEncryptionTypeInfo EncryptionType { get; }

        /// <summary>
        ///     The decryption context is mutable, in cases where there is no user setting an EncryptionType explicitly we
        ///     require injection of that information
        ///     after the fact.
        /// </summary>
        IDecryptionContext DecryptionContext { get; set; }

        /// <summary>
        ///     The platform/Os this search definition is targeting
        /// </summary>
        Platform Platform { get; }

        // Search Type Overridables
        bool IsTrainingImage { get; set; }
        /// <summary>
        /// The flags below switch single areas of the volume on or off on top of the preset.
        /// </summary>
        bool UserSelected { get; set; }
        bool LiveSystem { get; set; }
        bool CommonAreas { get; set; }
        bool PagefileAndSwapfile { get; set; }
        bool Mft { get; set; }
        bool Logfile { get; set; }
        bool Hiberfil { get; set; }
        bool VolumeShadowCopy { get; set; }
        bool Unalloc { get; set; }
        bool UnpartitionedSpace { get; set; }
        bool FileSlack { get; set; }
        bool SectorLevelOnly { get; set; }
        bool UninitializedFileArea { get; set; }
        bool FreeQueue { get; set; }
        bool Memory { get; set; }

        bool IsMobile { get; }

        /// <summary>
        ///     If the search definition is of memory - specified whether to carve the memory for additional
        ///     items when searching, the information is not 100% reliable but it can turn up hits which would
        ///     not be otherwise matched during normal volatility process.
        /// </summary>
        bool CarvingMemory { get; set; }

        /// <summary>
        ///     Gets true or false if the volume contains bitlocker encryption.
        /// </summary>
        [JsonIgnore]
        bool IsEncrypted { get; }

        /// <summary>
        ///     Specific artifacts to search, discrete from those determined by the SearchLevel and available SearchType
        ///     combinations.
        /// </summary>
        ICollection<IArtifact> Artifacts { get; set; }

        /// <summary>
        /// Culture used to read dates and text from this source.
        /// </summary>
        CultureInfo CultureInfo { get; set; }
        bool MacSleepImage { get; set; }
        bool MacSwapfile { get; set; }
        /// <summary>
        /// Set to read existing sources again instead of creating new ones.
        /// </summary>
        bool ReloadSources { get; set; }

        /// <summary>
        ///     Used for marking duplicated source evidences in a source
        /// </summary>
        Guid SourceEvidenceId { get; set; }

        /// <summary>
        /// Per-definition copies of the scan's searching mode and time window.
        /// </summary>
        SearchingMode SearchingMode { get; set; }
        DateTime? TimeWindowStart { get; set; }
        DateTime? TimeWindowEnd { get; set; }
        bool IncludeHitsWithNoDateTimes { get; set; }

        /// <summary>
        /// Set when processing this definition fails.
        /// </summary>
        bool HasError { get; set; }

        /// <summary>
        /// Atlas item and exam linked to this definition, if any.
        /// </summary>
        Item AtlasItem { get; set; }
        Exam AtlasExam { get; set; }

        /// <summary>
        ///     Registers a child search definition which is to be held by the search definition
        /// </summary>
        /// <param name="child">Child to register</param>
        void RegisterChildSearchDefinition(ISearchDefinition child);

        /// <summary>
        /// Signals that the current search definition is being replaced with another
        /// </summary>
        void SignalReplacement();

        /// <summary>
        ///     Allowed insertion of search types when needed. To get the location to always work, below search type from live and
        ///     disc have been added.
        ///     <para>
        ///         Live search types
        ///         <list type="bullet">
        ///             <item>
        ///                 <description>SearchType.LivePhysicalMemory</description>
        ///             </item>
        ///         </list>
        ///     </para>
        ///     <para>
        ///         Disc search types
        ///         <list type="bullet">
        ///             <item>
        ///                 <description>RefSearchType.Drive</description>
        ///             </item>
        ///             <item>
        ///                 <description>DriveNTFSCustomType.AllFilesFolders</description>
        ///             </item>
        ///         </list>
        ///     </para>
        ///     Disc search types are also getting loaded for all the supported searchtypes for search def Image as AllFilesFolders
        ///     is added since at certain instance the search type definitions are based upon the location info and these are not
        ///     completely loaded with the search type definitions and such cases RefSearchType.Drive and
        ///     DriveNTFSCustomType.AllFilesFolders are missing.
        /// </summary>
        void InsertSearchType(SearchType searchType);

        /// <summary>
        /// Determines whether a given type is last in the current instance of <see cref="SearchTypes"/>. This method is useful after
        /// inserting a search type at a later stage.
        /// </summary>
        bool IsLastSearchType(SearchType searchType);
    }
}
