using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using DiscUtils;
using DiscUtils.IosBackup;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Logging;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Volatility.Models;
using Newtonsoft.Json;


namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <summary>
    ///     Object representation of search parameters.
    /// </summary>
    public class SearchDefinition : ISearchDefinition, IEquatable<ISearchDefinition>
    {
        /// <summary>
        ///     Gets or sets the parent source for deeper-level nested searches.
        /// </summary>
        public string ParentSourceFullPath { get; private set; }

        /// <summary>
        ///     Event raised when a child search definition has been added.
        /// </summary>
        public event EventHandler<SearchDefinitionEventArgs> ChildSearchDefinitionAdded;

        /// <summary>
        ///     Event raised when a search definition has been replaced by other search definitions.
        /// </summary>
        public event EventHandler<SearchDefinitionEventArgs> SearchDefinitionReplaced;

        /// <summary>
        ///     GUID
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        ///     Gets or sets the depth of a nested backlog item.
        /// </summary>
        /// <remarks>
        ///     This is used to determine if recursion loops are occurring.
        /// </remarks>
        public int BacklogDepth { get; set; }

        /// <summary>
        ///     Gets or sets the selected memory profile.
        /// </summary>
        public IMemoryProfile SelectedMemoryProfile { get; set; }

        /// <summary>
        ///     Gets or sets the list of available memory profiles.
        /// </summary>
        public IReadOnlyCollection<IMemoryProfile> AllMemoryProfiles { get; set; }

        /// <summary>
        ///     Gets or sets the source definition that identifies the parent search definition.
        /// </summary>
        /// <remarks>Optional.</remarks>
        public ISearchDefinition ParentSearchDefinition { get; set; }

        /// <summary>
        ///     Gets or sets the source that identifies the parent source.
        /// </summary>
        /// <remarks>
        ///     Optional.
        /// </remarks>
        public ISource ParentSource { get; set; }

        /// <summary>
        ///     The platform of the parent source definition. Only used as part of the backlog search definition constructor.
        /// </summary>
        public Platform ParentPlatform { get; private set; }

        /// <summary>
        ///     Indicates whether this search definition has the flag set to run iOS processing on backup files.
        /// </summary>
        public bool CanSearchIosBackup => this.BacklogItems.HasFlag(BacklogItem.IosBackup);

        /// <summary>
        ///     Indicates whether this search definition has the flag set to run Android processing on backup files.
        /// </summary>
        public bool CanSearchAndroidBackup => BacklogItems.HasFlag(BacklogItem.AndroidBackup);

        /// <summary>
        ///     The search level the user selected, which is based on the file system detected on the volume.
        /// </summary>
        public SearchLevel SearchLevel { get; set; }

        /// <summary>
        ///     The backlog item type. This is only set once when the object is first created.
        /// </summary>
        public BacklogItem BacklogItem { get; private set; }

        /// <summary>
        ///     Identifies the specific search item that is can be searched in this instance.
        /// </summary>
        /// <remarks>
        /// This value can start out without a value and can have its value changed.
        /// </remarks>
        public BacklogItem BacklogItems { get; set; }

        /// <summary>
        ///     The ID of the search preset that was used to derive this search.
        /// </summary>
        public string Preset { get; set; }

        /// <summary>
        ///     The location information where this search will take place.
        /// </summary>
        public virtual ILocationInfo LocationInfo { get; set; }

        /// <summary>
        ///     Gets or sets the known file hash database options to use when processing this search definition.
        /// </summary>
        public FileHashListOptions FileHashListOptions { get; set; }

        /// <summary>
        ///     Returns the type of search to complete.
        /// </summary>
        public SearchDefType SearchDefinitionType { get; set; }

        /// <summary>
        ///     Handles deserialization of IList<SearchType> to List<SearchType>
        /// </summary>
        public ReadOnlyCollection<SearchType> SearchTypes
        {
            // The returned collection wraps the live list, so later changes to the search types
            // show through it.
            get => new ReadOnlyCollection<SearchType>(_searchTypes);
            set
            {
                // The list is cleared before the new values are added, so a null value leaves the
                // list empty when AddRange throws. This setter keeps order and duplicates, and it
                // accepts any SearchType without going through the AddSearchTypes switch.
                _searchTypes.Clear();
                _searchTypes.AddRange(value);
            }
        }

        /// <summary>
        ///     Does the search definition and the search tasks created from it include all files and folders.
        /// </summary>
        public bool AllFilesAndFolders
        {
            get { return _searchTypes.Contains(SearchType.AllFilesAndFolders); }
            set
            {
                // The early return keeps each type at most once when it is set through these
                // properties. Remove drops only the first occurrence if a duplicate arrived
                // through the SearchTypes setter or InsertSearchType.
                if (AllFilesAndFolders == value) return;
                if (value) _searchTypes.Add(SearchType.AllFilesAndFolders);
                else _searchTypes.Remove(SearchType.AllFilesAndFolders);
            }
        }

        /// <summary>
        ///     Returns the encryption type if specified by this search definition.
        /// </summary>
        [JsonIgnore]
        [Obsolete(
                "AXP-2888: This information is within DecryptionContext, this is left for ease of serialization", true)]
        public IEncryptionTypeInfo EncryptionType => DecryptionContext?.EncryptionType;

        /// <summary>
        ///     Returns the decryption context for this search, if there is one.
        /// </summary>
        public IDecryptionContext DecryptionContext { get; set; }

        /// <summary>
        ///     Returns the platform for this search definition.
        /// </summary>
        public Platform Platform => LocationInfo?.Platform ?? Platform.Windows;

        /// <summary>
        ///     True when the user is making use of a training image.
        /// </summary>
        public bool IsTrainingImage { get; set; }

        /// <summary>
        ///     True when the image has been generated from zaldaro acquire.
        /// </summary>
        public bool IsFromAcquire { get; set; }

        /// <summary>
        ///     Indicates whether the search definition has been configured for one of the supported mobile platforms.
        /// </summary>
        public bool IsMobile => (Platform.IosMask | Platform.Android).HasFlag(Platform);

        /// <summary>
        ///     Gets or sets the artifacts.
        /// </summary>
        /// <remarks>
        ///     This optional property is used when import artifacts is the flow and there are no sources/keywords present.
        /// </remarks>
        public ICollection<IArtifact> Artifacts { get; set; }

        /// <summary>
        ///     Boolean indicating whether common areas should be parsed.
        /// </summary>
        public bool CommonAreas
        {
            get { return _searchTypes.Contains(SearchType.CommonAreas); }
            set
            {
                if (CommonAreas == value) return;
                if (value) _searchTypes.Add(SearchType.CommonAreas);
                else _searchTypes.Remove(SearchType.CommonAreas);
            }
        }

        /// <summary>
        ///     Boolean indicating whether pagefiles and swapfiles should be parsed.
        /// </summary>
        public bool PagefileAndSwapfile
        {
            get { return _searchTypes.Contains(SearchType.PagefileAndSwapfile); }
            set
            {
                if (PagefileAndSwapfile == value) return;
                if (value) _searchTypes.Add(SearchType.PagefileAndSwapfile);
                else _searchTypes.Remove(SearchType.PagefileAndSwapfile);
            }
        }

        /// <summary>
        ///     Boolean indicating whether an MFT scan should take place.
        /// </summary>
        public bool Mft
        {
            get { return _searchTypes.Contains(SearchType.Mft); }
            set
            {
                if (Mft == value) return;
                if (value) _searchTypes.Add(SearchType.Mft);
                else _searchTypes.Remove(SearchType.Mft);
            }
        }

        /// <summary>
        ///     Boolean indicating whether an NTFS Journal scan should take place.
        /// </summary>
        public bool Logfile
        {
            get { return _searchTypes.Contains(SearchType.Logfile); }
            set
            {
                if (Logfile == value) return;
                if (value) _searchTypes.Add(SearchType.Logfile);
                else _searchTypes.Remove(SearchType.Logfile);
            }
        }

        /// <summary>
        ///     Boolean indicating whether hiberfil.sys should be parsed.
        /// </summary>
        public bool Hiberfil
        {
            get { return _searchTypes.Contains(SearchType.Hiberfil); }
            set
            {
                if (Hiberfil == value) return;
                if (value) _searchTypes.Add(SearchType.Hiberfil);
                else _searchTypes.Remove(SearchType.Hiberfil);
            }
        }

        /// <summary>
        ///     Boolean indicating whether the user-selected files should be parsed.
        /// </summary>
        public bool UserSelected
        {
            get { return _searchTypes.Contains(SearchType.UserSelected); }
            set
            {
                if (UserSelected == value) return;
                if (value) _searchTypes.Add(SearchType.UserSelected);
                else _searchTypes.Remove(SearchType.UserSelected);
            }
        }

        /// <summary>
        ///     Boolean indicating whether unallocated space should be parsed.
        /// </summary>
        public bool Unalloc
        {
            get { return _searchTypes.Contains(SearchType.Unallocated); }
            set
            {
                if (Unalloc == value) return;
                if (value) _searchTypes.Add(SearchType.Unallocated);
                else _searchTypes.Remove(SearchType.Unallocated);
            }
        }

        /// <summary>
        ///     Boolean indicating whether unpartitioned space should be parsed.
        /// </summary>
        public bool UnpartitionedSpace
        {
            get { return _searchTypes.Contains(SearchType.UnpartitionedSpace); }
            set
            {
                if (UnpartitionedSpace == value) return;
                if (value) _searchTypes.Add(SearchType.UnpartitionedSpace);
                else _searchTypes.Remove(SearchType.UnpartitionedSpace);
            }
        }

        /// <summary>
        ///     Boolean indicating whether file slack should be parsed.
        /// </summary>
        public bool FileSlack
        {
            get { return _searchTypes.Contains(SearchType.FileSlack); }
            set
            {
                if (FileSlack == value) return;
                if (value) _searchTypes.Add(SearchType.FileSlack);
                else _searchTypes.Remove(SearchType.FileSlack);
            }
        }

        /// <summary>
        ///     Boolean indicating whether the shadows should be parsed.
        /// </summary>
        public bool VolumeShadowCopy
        {
            get { return _searchTypes.Contains(SearchType.VolumeShadowCopies); }
            set
            {
                if (VolumeShadowCopy == value) return;
                if (value) _searchTypes.Add(SearchType.VolumeShadowCopies);
                else _searchTypes.Remove(SearchType.VolumeShadowCopies);
            }
        }

        /// <summary>
        ///     Boolean indicating whether the uninitialized file areas should be parsed.
        /// </summary>
        public bool UninitializedFileArea
        {
            get { return _searchTypes.Contains(SearchType.UninitializedFileArea); }
            set
            {
                if (UninitializedFileArea == value) return;
                if (value) _searchTypes.Add(SearchType.UninitializedFileArea);
                else _searchTypes.Remove(SearchType.UninitializedFileArea);
            }
        }

        /// <summary>
        ///     Boolean value that indicates reads should be done at the sector level when possible.
        /// </summary>
        public bool SectorLevelOnly
        {
            get { return _searchTypes.Contains(SearchType.SectorLevelOnly); }
            set
            {
                if (SectorLevelOnly == value) return;
                if (value) _searchTypes.Add(SearchType.SectorLevelOnly);
                else _searchTypes.Remove(SearchType.SectorLevelOnly);
            }
        }

        /// <summary>
        ///     Boolean value that indicates the drive or image contains the Mac sleep image.
        /// </summary>
        public bool MacSleepImage
        {
            get { return _searchTypes.Contains(SearchType.MacSleepImage); }
            set
            {
                if (MacSleepImage == value) return;
                if (value) _searchTypes.Add(SearchType.MacSleepImage);
                else _searchTypes.Remove(SearchType.MacSleepImage);
            }
        }

        /// <summary>
        ///     Boolean value that indicates the drive or image contains the mac swapfile.
        /// </summary>
        public bool MacSwapfile
        {
            get { return _searchTypes.Contains(SearchType.MacVmSwapfile); }
            set
            {
                if (MacSwapfile == value) return;
                if (value) _searchTypes.Add(SearchType.MacVmSwapfile);
                else _searchTypes.Remove(SearchType.MacVmSwapfile);
            }
        }

        /// <summary>
        ///     Boolean value that indicates the drive or image contains the Mac logfile.
        /// </summary>
        public bool MacLogfile
        {
            // MacLogfile and Logfile are backed by the same SearchType.Logfile entry, so setting
            // or clearing one changes the other.
            get { return _searchTypes.Contains(SearchType.Logfile); }
            set
            {
                if (MacLogfile == value) return;
                if (value) _searchTypes.Add(SearchType.Logfile);
                else _searchTypes.Remove(SearchType.Logfile);
            }
        }

        /// <summary>
        ///     Boolean value that indicates the drive or image contains the live system.
        /// </summary>
        public bool LiveSystem
        {
            get { return _searchTypes.Contains(SearchType.LiveSystem); }
            set
            {
                if (LiveSystem == value) return;
                if (value) _searchTypes.Add(SearchType.LiveSystem);
                else _searchTypes.Remove(SearchType.LiveSystem);
            }
        }

        /// <summary>
        ///     Boolean value that indicates the drive or image contains memory.
        /// </summary>
        public bool Memory
        {
            get { return _searchTypes.Contains(SearchType.Memory); }
            set
            {
                if (Memory == value) return;
                if (value) _searchTypes.Add(SearchType.Memory);
                else _searchTypes.Remove(SearchType.Memory);
            }
        }

        /// <summary>
        ///     Boolean value that indicates the drive or image contains memory to carve.
        /// </summary>
        public bool CarvingMemory
        {
            get { return _searchTypes.Contains(SearchType.CarvingMemory); }
            set
            {
                if (CarvingMemory == value) return;
                if (value) _searchTypes.Add(SearchType.CarvingMemory);
                else _searchTypes.Remove(SearchType.CarvingMemory);
            }
        }

        /// <summary>
        ///     Boolean value that indicates a search should occur of the free queue.
        /// </summary>
        /// <remarks>
        ///     Previously -SXAP.
        /// </remarks>
        public bool FreeQueue
        {
            get { return _searchTypes.Contains(SearchType.FreeQueue); }
            set
            {
                if (FreeQueue == value) return;
                if (value) _searchTypes.Add(SearchType.FreeQueue);
                else _searchTypes.Remove(SearchType.FreeQueue);
            }
        }

        /// <summary>
        ///     Indicates whether the search definition should include encrypted file systems.
        /// </summary>
        /// <remarks>
        ///     v3.0: This is equivalent to -SVsc.
        /// </remarks>
        public bool IsEncrypted => DecryptionContext != null;

        /// <summary>
        ///     Identifies the culture of the image being searched.
        /// </summary>
        public CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// Child and mobile definitions inherit this value from the definition they were created
        /// from.
        /// </summary>
        public bool ReloadSources { get; set; }

        /// <summary>
        ///     The ID of the source evidence this search definition applies to.
        /// </summary>
        public Guid SourceEvidenceId { get; set; }

        /// <summary>
        ///     Gets or sets whether this search should be performed at the sector level or at the file system level.
        /// </summary>
        public SearchingMode SearchingMode { get; set; }

        /// <summary>
        ///     Starting point for using a time window.
        /// </summary>
        public DateTime? TimeWindowStart { get; set; }

        /// <summary>
        ///     Ending point for using a time window.
        /// </summary>
        public DateTime? TimeWindowEnd { get; set; }

        /// <summary>
        ///     True when hits with no datetimes should be included / piped through the consumers.
        /// </summary>
        public bool IncludeHitsWithNoDateTimes { get; set; }

        /// <summary>
        /// True when this search definition is in error state.
        /// </summary>
        public bool HasError { get; set; }

        /// <inheritdoc />
        public Item AtlasItem { get; set; }

        /// <inheritdoc />
        public Exam AtlasExam { get; set; }

        /// <summary>
        ///     Returns the last search type that was inserted into this instance.
        /// </summary>
        internal SearchType LastSearchType => _searchTypes.Count == 0 ? SearchType.None : _searchTypes[_searchTypes.Count - 1];

        /// <summary>
        ///     List of search types to be variously enabled in the constructor.
        /// </summary>
        private readonly List<SearchType> _searchTypes = new List<SearchType>();
        /// <summary>
        /// These search types read raw areas rather than the file system, so a search made only of
        /// them does not need a file-system writing step.
        /// </summary>
        private static readonly List<SearchType> SearchTypesIgnoreFsWriting = new List<SearchType>
        {
            SearchType.SectorLevelOnly,
            SearchType.Unallocated,
            SearchType.FreeQueue,
            SearchType.UnpartitionedSpace
        };

        /// <summary>
        /// Guid and SourceEvidenceId start with the same value, and searches default to the
        /// file-system level.
        /// </summary>
        public SearchDefinition()
        {
            SourceEvidenceId = System.Guid.NewGuid();
            Guid = SourceEvidenceId.ToString();
            SearchingMode = SearchingMode.FileSystem;
        }

        public SearchDefinition(SearchDefType defType)
            : this(defType, 0)
        {

        }

        public SearchDefinition(SearchDefType defType, int backlogDepth)
            : this(defType, System.Guid.NewGuid(), backlogDepth)
        {

        }

        /// <summary>
        ///     Create SearchDefinition that uses simple types. This makes used for serialization and remoting easier.
        /// </summary>
        public SearchDefinition(SearchDefType defType, System.Guid guid, int backlogDepth)
        {
            // An empty Guid is rejected because Guid is the identity used by Equals and
            // GetHashCode.
            Contract.Require(guid != System.Guid.Empty, "Search definition ID cannot be null or empty.");
            SearchDefinitionType = defType;
            SourceEvidenceId = guid;
            Guid = guid.ToString();
            BacklogDepth = backlogDepth;
            SearchingMode = SearchingMode.FileSystem;
        }

        /// <summary>
        /// Copy constructor used for per-volume mobile definitions. It gets a new Guid, so it never
        /// equals its source under Equals, but it keeps the same SourceEvidenceId. LocationInfo is
        /// cloned rather than shared. DecryptionContext, parents, ReloadSources, CultureInfo and
        /// the Atlas exam are not copied here.
        /// </summary>
        internal SearchDefinition(ISearchDefinition searchDef)
        {
            Preset = searchDef.Preset;
            SearchLevel = searchDef.SearchLevel;
            AddSearchTypes(searchDef.SearchTypes);
            // searchDef.LocationInfo must be non-null, because it is dereferenced to clone it.
            LocationInfo = searchDef.LocationInfo.Clone();
            SearchDefinitionType = searchDef.SearchDefinitionType;
            Guid = System.Guid.NewGuid().ToString();
            SourceEvidenceId = searchDef.SourceEvidenceId;
            FileHashListOptions = searchDef.FileHashListOptions;
            BacklogDepth = searchDef.BacklogDepth;
            SearchingMode = searchDef.SearchingMode;
            TimeWindowStart = searchDef.TimeWindowStart;
            TimeWindowEnd = searchDef.TimeWindowEnd;
            IncludeHitsWithNoDateTimes = searchDef.IncludeHitsWithNoDateTimes;
            AtlasItem = searchDef.AtlasItem;
        }

        /// <summary>
        /// Creates a search definition instance from a location and search type collection.
        /// </summary>
        internal SearchDefinition(ILocationInfo locationInfo, IEnumerable<SearchType> searchTypes, SearchDefType defType)
            : this(defType)
        {
            // Types are added through the property switch, so None throws from this constructor.
            AddSearchTypes(searchTypes);
            LocationInfo = locationInfo;
        }

        /// <summary>
        /// parentSearchDefinition must be non-null. Depth is the parent's plus one. Unlike
        /// ForBacklogItem, this leaves ParentSource and ParentSearchDefinition unset.
        /// </summary>
        public static SearchDefinition ForRootBacklogItem(ILocationInfo locationInfo, IEnumerable<SearchType> searchTypes, SearchDefType defType, string parentSourceFullPath, ISearchDefinition parentSearchDefinition, BacklogItem backlogItem, IDecryptionContext decryptionContext)
        {
            return new SearchDefinition(locationInfo, searchTypes, defType)
            {
                BacklogDepth = parentSearchDefinition.BacklogDepth + 1,
                ParentSourceFullPath = parentSourceFullPath,
                ParentPlatform = parentSearchDefinition.Platform,
                BacklogItem = backlogItem,
                DecryptionContext = decryptionContext,
                ReloadSources = parentSearchDefinition.ReloadSources,
                TimeWindowStart = parentSearchDefinition.TimeWindowStart,
                TimeWindowEnd = parentSearchDefinition.TimeWindowEnd,
                IncludeHitsWithNoDateTimes = parentSearchDefinition.IncludeHitsWithNoDateTimes
            };
        }

        public static SearchDefinition ForBacklogItem(ILocationInfo locationInfo, IEnumerable<SearchType> searchTypes, SearchDefType defType, ISource parentSource, string parentSourceFullPath, ISearchDefinition parentSearchDefinition, BacklogItem backlogItem, IDecryptionContext decryptionContext)
        {
            // Time window, hit options and ReloadSources are inherited from the parent. Culture,
            // hash options and preset are not set here.
            return new SearchDefinition(locationInfo, searchTypes, defType)
            {
                BacklogDepth = parentSearchDefinition.BacklogDepth + 1,
                ParentSource = parentSource,
                ParentSourceFullPath = parentSourceFullPath,
                ParentPlatform = parentSearchDefinition.Platform,
                ParentSearchDefinition = parentSearchDefinition,
                BacklogItem = backlogItem,
                DecryptionContext = decryptionContext,
                ReloadSources = parentSearchDefinition.ReloadSources,
                TimeWindowStart = parentSearchDefinition.TimeWindowStart,
                TimeWindowEnd = parentSearchDefinition.TimeWindowEnd,
                IncludeHitsWithNoDateTimes = parentSearchDefinition.IncludeHitsWithNoDateTimes
            };
        }

        /// <summary>
        ///     When using search API, there are ways to supply a search command line that just searches an evidence file,
        ///     where this step is explicitly required according to our UI version. This routine detects for these supported
        ///     types and adds this search type.
        /// </summary>
        /// <param name="searchDefinitions"></param>
        public static void AddWriteFileSystemSourcesTasks(IEnumerable<ISearchDefinition> searchDefinitions)
        {
            foreach (var searchDef in searchDefinitions)
            {
                if (searchDef.SearchDefinitionType == SearchDefType.Drive || searchDef.SearchDefinitionType == SearchDefType.Image)
                {
                    // All() is true for an empty list, so a drive or image definition with no
                    // search types gets no file-system writing step. The step is added only when
                    // at least one type falls outside SearchTypesIgnoreFsWriting. For example,
                    // {Unallocated, FreeQueue} adds nothing, while {Unallocated, Mft} adds it.
                    if (!searchDef.SearchTypes.All(SearchTypesIgnoreFsWriting.Contains))
                    {
                        // Insert this FS writing as the first item
                        searchDef.InsertSearchType(SearchType.FileSystemWriting);
                    }
                }
            }
        }

        /// <summary>
        ///     Mobile search definitions eventually return a collection of >1 search definition - this is a bit of a special
        ///     case.
        /// </summary>
        /// <param name="searchDefinitions"></param>
        public static List<ISearchDefinition> PreprocessMobileSearchDefinitions(IEnumerable<ISearchDefinition> searchDefinitions, IDiskModelFactory diskModelFactory, IImageUtilities imageUtilities)
        {
            Contract.RequireNotNull(diskModelFactory, nameof(diskModelFactory));
            Contract.RequireNotNull(imageUtilities, nameof(imageUtilities));

            var processedSearchDefs = new List<ISearchDefinition>();

            foreach (var searchDef in searchDefinitions)
            {
                if (searchDef.IsMobile)
                {
                    // iOS backups are searched through their own file system and are never split
                    // into volumes.
                    if (searchDef.LocationInfo.FileSystem is IIosBackupFileSystem)
                    {
                        // This is an iOS backup, return as is
                        processedSearchDefs.Add(searchDef);
                    }
                    else
                    {

                        try
                        {
                            // check for a disk image, for mobile flags
                            if (searchDef.LocationInfo.Type == LocationSelectItemType.Image &&
                                !string.IsNullOrEmpty(searchDef.LocationInfo.ImagePath) &&
                                !ImageFileExtensions.IsSupportedLogicalImage(searchDef.LocationInfo.ImagePath))

                            {
                                var diskModel = diskModelFactory.Create(searchDef.LocationInfo.ImagePath);

                                // An invalid disk model skips this definition entirely. Neither it
                                // nor any replacement is added to the result, and no replacement
                                // event is raised.
                                if (!diskModel.IsValid)
                                    continue;  // don't process it, cannot

                                // The replacement event fires before any per-volume definition is
                                // built. If the expansion later throws, subscribers have already
                                // been told this definition was replaced, and the catch below then
                                // drops it from the output.
                                searchDef.SignalReplacement();

                                foreach (var physicalDrive in diskModel.PhysicalDrives)
                                {
                                    // Volume numbers restart at 1 for each physical drive and
                                    // advance only when location info was built. For example, if
                                    // the second of three volumes fails, the third volume is
                                    // numbered 2.
                                    int volumeNumber = 1;
                                    foreach (var volume in diskModel.PhysicalDiskToLogicalVolumeMap[physicalDrive.DeviceId])
                                    {
                                        var volumeInfo = SearchLocationHelper.GetVolumeLocationInfo(diskModel, physicalDrive, volume, volumeNumber);

                                        if (volumeInfo == null)
                                        {
                                            Logger.Error("Unable to location info for volume" + volume.DescName);
                                        }
                                        else
                                        {
                                            volumeInfo.Platform = searchDef.LocationInfo.Platform;
                                            volumeInfo.ImagePath = searchDef.LocationInfo.ImagePath;
                                            volumeInfo.EvidenceNumber = searchDef.LocationInfo.EvidenceNumber;

                                            // A volume with no detected file system becomes a
                                            // sector-only search, unless the preset is "sector".
                                            // In that case it falls through to the checks below.
                                            if (volumeInfo.FileSystemInfo == null && searchDef.Preset != "sector")
                                            {
                                                // Make a sector search def
                                                CreateMobileSearchDefinition(processedSearchDefs, searchDef, volumeInfo, new[] { SearchType.SectorLevelOnly });
                                            }
                                            else if (volumeInfo.FileSystemInfo == null || imageUtilities.IsFullySupportedMobileFilesystem(searchDef.Platform, volumeInfo.FileSystemInfo.Name))
                                            {
                                                // We can support a file search :)
                                                CreateMobileSearchDefinition(processedSearchDefs, searchDef, volumeInfo, new SearchType[] { });
                                            }
                                            else
                                            {
                                                switch (searchDef.Preset)
                                                {
                                                    // "full" yields two definitions for the same volume:
                                                    // a file-system parse and a sector-level pass over
                                                    // the same extents.
                                                    case "full":
                                                        // create search def requesting the full file system parse
                                                        CreateMobileSearchDefinition(processedSearchDefs, searchDef, volumeInfo, new[] { SearchType.AllFilesAndFolders });
                                                        // create another search definition that parses the real extents
                                                        CreateMobileSearchDefinition(processedSearchDefs, searchDef, volumeInfo, new[] { SearchType.SectorLevelOnly });
                                                        break;

                                                    case "quick":
                                                        // create search def requesting the full file system parse
                                                        CreateMobileSearchDefinition(processedSearchDefs, searchDef, volumeInfo, new[] { SearchType.AllFilesAndFolders });
                                                        break;

                                                    case "sector":
                                                        // create a search def to parse the real extents
                                                        CreateMobileSearchDefinition(processedSearchDefs, searchDef, volumeInfo, new[] { SearchType.SectorLevelOnly });
                                                        break;

                                                    default:
                                                        // An unknown preset throws into the catch below.
                                                        // Definitions already created for earlier volumes
                                                        // stay in the result, but this definition is neither
                                                        // added nor expanded further.
                                                        throw new NotImplementedException("Search preset '" + searchDef.Preset + "' is not implemented for mobile search definitions.");
                                                }
                                            }

                                            volumeNumber++;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Mobile file system (already mounted) or single file, packaged up
                                processedSearchDefs.Add(searchDef);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure during expansion is only logged. The original definition
                            // is not passed through, so it produces no search.
                            Logger.Error("Error while expanding mobile search definition " + searchDef.LocationInfo.HierarchicalFriendlyname, ex);
                        }
                    }
                }
                else
                {
                    // We'll just process anything that is not mobile
                    processedSearchDefs.Add(searchDef);
                }
            }

            return processedSearchDefs;
        }

        /// <summary>
        ///     Parses through the search definitions and creates a source mapping between the
        ///     SearchCategory and the applicable search definitions.
        /// </summary>
        public static void PopulateSourceDefinitionMapping(IEnumerable<ISearchDefinition> searchDefinitions, IDictionary<string, IList<ISearchDefinition>> mapping, IDictionary<string, string> defaultEvidenceMapping)
        {
            // These counters run across the whole call, not per key. Successive single-path drive
            // roots become "Drive Root 1", "Drive Root 2", and multi-path selections become
            // "Multi-Source Evidence 1", and so on.
            int driveRootNum = 0;
            int multiSourceNum = 0;
            foreach (var searchDefinition in searchDefinitions)
            {
                string sourceDisplay = GenerateFriendlySource(searchDefinition);
                string sourceKey = sourceDisplay;

                // Prepend source name to default evidence number if available in .lff

                if (!string.IsNullOrEmpty(searchDefinition.LocationInfo.FriendlyName))
                {
                    // The key is prefixed with FriendlyName only when it differs from the display
                    // text. For example, FriendlyName "Laptop" with ImagePath "C:\img\disk.E01"
                    // gives the key "Laptop - C:\img\disk.E01".
                    if (sourceKey != searchDefinition.LocationInfo.FriendlyName)
                    {
                        sourceKey = string.Concat(searchDefinition.LocationInfo.FriendlyName, " - ", sourceDisplay);
                    }
                }

                // Embedded NUL characters are removed from the whole key, including FriendlyName.
                // GenerateFriendlySource only trims them from the ends.
                sourceKey = sourceKey.Replace("\0", string.Empty);

                var locationInfo = searchDefinition.LocationInfo;

                // Map the default evidence number
                if (!mapping.ContainsKey(sourceKey))
                {
                    if (!string.IsNullOrEmpty(locationInfo.ImagePath))
                    {
                        // For images the display text is the image path, so the default evidence
                        // name is its file name without extension. For example, "C:\img\disk.E01"
                        // gives "disk".
                        defaultEvidenceMapping[sourceKey] = sourceDisplay.GetFileNameWithoutExtension();
                    }
                    else if (searchDefinition.UserSelected)
                    {
                        // A single selected path is named after its last path element. When that
                        // is empty, a numbered drive-root name is used instead.
                        if (locationInfo.Path.Count == 1)
                        {
                            // Display as drive root

                            sourceDisplay = sourceDisplay.TrimEnd('\\').GetFileFromPath();
                            if (string.IsNullOrEmpty(sourceDisplay))
                            {
                                ++driveRootNum;
                                sourceDisplay = "Drive Root " + driveRootNum;
                            }

                            defaultEvidenceMapping[sourceKey] = sourceDisplay;
                        }
                        else
                        {
                            // Any multi-path user selection gets a numbered generic name rather
                            // than a path-based one.
                            ++multiSourceNum;
                            defaultEvidenceMapping[sourceKey] = "Multi-Source Evidence " + multiSourceNum;
                        }
                    }
                    else
                    {
                        defaultEvidenceMapping[sourceKey] = sourceDisplay;
                    }
                }
                else
                {
                    Logger.Warn($"Default evidence mapping already contains key '{sourceKey}'.");
                }

                // The list for a key is created once, and every definition with that key shares
                // it.
                if (!mapping.ContainsKey(sourceKey))
                {
                    mapping[sourceKey] = new List<ISearchDefinition>();
                }

                mapping[sourceKey].Add(searchDefinition);
            }
        }

        /// <summary>
        /// Notifies anything who is subscribed that a child search definition has been registered.
        /// </summary>
        public void RegisterChildSearchDefinition(ISearchDefinition child)
        {
            // The Atlas item is copied onto the child before the event, so handlers see the child
            // already linked to it.
            child.AtlasItem = this.AtlasItem;

            OnChildSearchDefinitionFound(new SearchDefinitionEventArgs(child));
        }

        /// <summary>
        ///     Adds the search type.
        /// </summary>
        /// <param name="searchTypes">The search types.</param>
        public void AddSearchTypes(IEnumerable<SearchType> searchTypes)
        {
            foreach (var searchType in searchTypes)
            {
                switch (searchType)
                {
                    case SearchType.AllFilesAndFolders:
                        AllFilesAndFolders = true;
                        break;
                    case SearchType.CommonAreas:
                        CommonAreas = true;
                        break;
                    case SearchType.PagefileAndSwapfile:
                        PagefileAndSwapfile = true;
                        break;
                    case SearchType.Mft:
                        Mft = true;
                        break;
                    case SearchType.Logfile:
                        Logfile = true;
                        break;
                    case SearchType.Hiberfil:
                        Hiberfil = true;
                        break;
                    case SearchType.VolumeShadowCopies:
                        VolumeShadowCopy = true;
                        break;
                    case SearchType.Unallocated:
                        Unalloc = true;
                        break;
                    case SearchType.UnpartitionedSpace:
                        UnpartitionedSpace = true;
                        break;
                    case SearchType.FileSlack:
                        FileSlack = true;
                        break;
                    case SearchType.UninitializedFileArea:
                        UninitializedFileArea = true;
                        break;
                    case SearchType.SectorLevelOnly:
                        SectorLevelOnly = true;
                        break;
                    case SearchType.UserSelected:
                        UserSelected = true;
                        break;
                    case SearchType.MacSleepImage:
                        MacSleepImage = true;
                        break;
                    case SearchType.MacVmSwapfile:
                        MacSwapfile = true;
                        break;
                    case SearchType.LiveSystem:
                        LiveSystem = true;
                        break;
                    case SearchType.Memory:
                        Memory = true;
                        break;
                    case SearchType.CarvingMemory:
                        CarvingMemory = true;
                        break;
                    case SearchType.FreeQueue:
                        FreeQueue = true;
                        break;
                    case SearchType.None:
                        // Types handled before None stay added when this throws.
                        throw new NotImplementedException("The specified search type '" + searchType + "' is not implemented.");
                    default:
                        // The level table's types (Search, Index, Entropy, ...) have no flag: they are kept as given.
                        if (!_searchTypes.Contains(searchType)) _searchTypes.Add(searchType);
                        break;
                }
            }
        }

        /// <summary>
        ///     Fires the event to signal that this search definition has replaced itself with other definitions.
        /// </summary>
        public void SignalReplacement()
        {
            // Nothing happens when there are no subscribers.
            if (SearchDefinitionReplaced != null)
            {
                SearchDefinitionReplaced.Invoke(this, new SearchDefinitionEventArgs(this));
            }
        }

        /// <summary>
        ///     Tests if the last search type stored in this instance matches the specified value.
        /// </summary>
        /// <returns></returns>
        public bool IsLastSearchType(SearchType type)
        {
            // An empty list never matches, not even SearchType.None.
            if (_searchTypes.Count == 0) return false;
            return _searchTypes[_searchTypes.Count - 1] == type;
        }

        /// <summary>
        ///     Inserts the specified search type into the first index.
        /// </summary>
        /// <param name="searchType"></param>
        public void InsertSearchType(SearchType searchType)
        {
            // The type goes to the front so it runs first. There is no duplicate check, so
            // repeated calls insert it again.
            _searchTypes.Insert(0, searchType);
        }

        /// <summary>
        ///     Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        public bool Equals(ISearchDefinition other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Identity is the Guid string alone. Copies made by the copy constructor differ, and
            // two definitions with null Guids compare equal.
            return Guid == other.Guid;
        }

        /// <summary>
        /// Checks if the objects are the same type before delegating the comparison to its typed variant.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ISearchDefinition);
        }

        public override int GetHashCode()
        {
            // A null Guid hashes to 0, which stays consistent with Equals treating two null Guids
            // as equal.
            if (Guid == null) return 0;
            return Guid.GetHashCode();
        }

        /// <summary>Resets the search types.</summary>
        internal void ResetSearchTypes()
        {
            _searchTypes.Clear();
        }

        /// <summary>
        ///     Returns SearchtType display string
        /// </summary>
        /// <returns>SearchtType display string</returns>
        internal virtual string CreateSearchTypeString()
        {
            // Names are joined with ", " and the trailing separator is removed. For example, {Mft,
            // Unallocated} gives two names separated by one comma, and an empty list gives "".
            string ret = string.Empty;
            foreach (SearchType t in _searchTypes)
                ret += Searches.NameOf(t) + ", ";
            if (ret.Length > 0)
                ret = ret.Substring(0, ret.Length - 2);
            return ret;
        }

        private static string GenerateFriendlySource(ISearchDefinition searchDefinition)
        {
            string sourceDisplay;
            ILocationInfo locationInfo = searchDefinition.LocationInfo;

            // Precedence is: image path, then user-selected paths, then physical device number,
            // then friendly name.
            if (!string.IsNullOrEmpty(locationInfo.ImagePath))
            {
                sourceDisplay = locationInfo.ImagePath;
            }
            else if (searchDefinition.UserSelected)
            {
                var pathList = new List<string>();
                foreach (var path in locationInfo.Path)
                {
                    // An empty path entry is displayed as a single backslash.
                    pathList.Add(path == String.Empty ? "\\" : path);
                }
                // Paths are joined with "; ". For example, {"C:\a", ""} becomes "C:\a; \".
                sourceDisplay = string.Join("; ", pathList.ToArray());
            }
            else if (locationInfo.PhysicalDeviceId >= 0)
            {
                // The number is formatted with the invariant culture. For example, device 2 gives
                // "Physical Disk 2" whatever the image culture is.
                sourceDisplay = "Physical Disk " + locationInfo.PhysicalDeviceId.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                sourceDisplay = locationInfo.FriendlyName;
            }

            // Only leading and trailing NUL characters are trimmed here.
            return sourceDisplay.Trim('\0');
        }

        private static void CreateMobileSearchDefinition(List<ISearchDefinition> searchDefs, ISearchDefinition searchDef, ILocationInfo mobileLocationInfo, SearchType[] searchTypes)
        {
            // The copy's cloned LocationInfo is replaced at once by the volume info. ReloadSources
            // is set separately because the copy constructor does not carry it.
            var mobileSearchDef = new SearchDefinition(searchDef);
            mobileSearchDef.LocationInfo = mobileLocationInfo;
            mobileSearchDef.ReloadSources = searchDef.ReloadSources;

            // With a non-empty array, the copied user types are discarded and replaced. With an
            // empty array, the types copied from the source are kept as they are.
            if (searchTypes.Any()) // Prevent 'old' search types being copied over from user when 'All' is required
            {
                mobileSearchDef.ResetSearchTypes();
                mobileSearchDef.AddSearchTypes(searchTypes);
            }

            searchDefs.Add(mobileSearchDef);

            // The child is registered after it is added to the list, so it inherits the parent's
            // AtlasItem before subscribers are notified.
            searchDef.RegisterChildSearchDefinition(mobileSearchDef);
        }

        private void OnChildSearchDefinitionFound(SearchDefinitionEventArgs args)
        {
            // The handler is copied to a local so a concurrent unsubscribe cannot null it between
            // the check and the call.
            var handler = ChildSearchDefinitionAdded;
            if (handler != null) handler(this, args);
        }
    }
}
