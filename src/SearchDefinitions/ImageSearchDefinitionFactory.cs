/*
 * Builds search definitions for an evidence image, choosing one of four routes in a fixed order: a
 * registered search location loader (UFD files), a supported logical image, a computer disk image
 * parsed into partitions and volumes, or otherwise a mobile image. The public overloads all funnel
 * into the full TryCreateSearchDefinitions, filling in an empty credential store path, false, a
 * null decryption context and logicalImageOnly = false where omitted. The UFD route reuses the
 * logical and mobile builders for each image the loader lists. Apart from the injected
 * collaborators set in the constructor, no state is shared; each call builds fresh dictionaries
 * and lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using DiscUtils.Exceptions;
using DiscUtils.Images.VirtualMachines.Vmdk;
using Zaldaro.Application.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Logging;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Engine.Common.Search.SearchLocationLoader;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Engine.ImageFileSupport;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public sealed class ImageSearchDefinitionFactory: IImageSearchDefinitionFactory
    {
        private readonly IImageFileExtensionManager _imageFileExtensionManager;

        private readonly ISectorLevelSearchDefinitionFactory _sectorLevelSearchDefinitionFactory;
        private readonly ISearchTypeManager _searchTypeManager;
        /// <summary>
        /// Receives a message and an optional exception; several call sites pass null for the
        /// exception.
        /// </summary>
        private readonly Action<string, Exception> _logErrorCallback;
        /// <summary>
        /// Called with the location and the requested level name whenever a search falls back to
        /// sector level; always invoked with a null-conditional, so it may be null.
        /// </summary>
        private readonly Action<ILocationInfo, string> _warnDefaultToSectorCallback;

        /// <summary>
        /// Queried twice per UFD image: IsResponsibleFor picks the UFD route, then CanHandle picks
        /// the loader that actually parses it.
        /// </summary>
        private readonly IEnumerable<ISearchLocationLoader> _searchLocationLoaders;
        private readonly ILogicalImageFileSystemFactory _logicalImageFileSystemFactory;
        private readonly IImageUtilities _imageUtilities;
        private readonly ILocationInfoFactory _locationInfoFactory;

        public ImageSearchDefinitionFactory(IImageFileExtensionManager imageFileExtensionManager,
            ISectorLevelSearchDefinitionFactory sectorLevelSearchDefinitionFactory,
            ISearchTypeManager searchTypeManager,
            Action<string, Exception> logErrorCallback,
            Action<ILocationInfo, string> warnDefaultToSectorCallback,
            IEnumerable<ISearchLocationLoader> searchLocationLoaders, 
            ILogicalImageFileSystemFactory logicalImageFileSystemFactory,
            IImageUtilities imageUtilities,
            ILocationInfoFactory locationInfoFactory)
        {
            // These three are required non-null; the remaining arguments are stored as given.
            Contract.RequireNotNull(logicalImageFileSystemFactory, "logicalImageFileSystemFactory");
            Contract.RequireNotNull(imageUtilities, "imageUtilities");
            Contract.RequireNotNull(locationInfoFactory, "locationInfoFactory");

            _imageFileExtensionManager = imageFileExtensionManager;
            _sectorLevelSearchDefinitionFactory = sectorLevelSearchDefinitionFactory;
            _searchTypeManager = searchTypeManager;
            _logErrorCallback = logErrorCallback;
            _warnDefaultToSectorCallback = warnDefaultToSectorCallback;
            _searchLocationLoaders = searchLocationLoaders;
            _logicalImageFileSystemFactory = logicalImageFileSystemFactory;
            _imageUtilities = imageUtilities;
            _locationInfoFactory = locationInfoFactory;
        }

        public IEnumerable<ISearchDefinition> CreateSearchDefinitions(string pathToImage, string tempFolderPath,
            Platform platform, SearchLevel searchLevel, IReadOnlyCollection<Zaldaro.Artifacts.Api.Engine.SearchType> searchLocations,
            IReadOnlyCollection<string> paths, Guid sourceEvidenceId, IDecryptionContext decryptionContext)
        {
            // Same as the full overload with no credential store: an empty path and false for
            // "inside the image".
            return this.CreateSearchDefinitions(pathToImage, tempFolderPath, platform, searchLevel, searchLocations, paths, string.Empty, false, sourceEvidenceId, decryptionContext);
        }

        public IEnumerable<ISearchDefinition> CreateSearchDefinitions(string pathToImage, string tempFolderPath,
            Platform platform, SearchLevel searchLevel, IReadOnlyCollection<Zaldaro.Artifacts.Api.Engine.SearchType> searchLocations,
            IReadOnlyCollection<string> paths, Guid sourceEvidenceId)
        {
            // Like the overload above, but with no decryption context.
            return this.CreateSearchDefinitions(pathToImage, tempFolderPath, platform, searchLevel, searchLocations, paths, string.Empty, false, sourceEvidenceId, null);
        }

        public IEnumerable<ISearchDefinition> CreateSearchDefinitions(string pathToImage, string tempFolderPath,
            Platform platform, SearchLevel searchLevel, IReadOnlyCollection<Zaldaro.Artifacts.Api.Engine.SearchType> searchLocations,
            IReadOnlyCollection<string> paths, string credentialStorePath, bool isCredentialStoreLocatedInsideTheImage,
            Guid sourceEvidenceId, IDecryptionContext decryptionContext)
        {
            IList<ISearchDefinition> searchDefinitions;
            // Any failure yields an empty sequence, so definitions already collected before a
            // failing step (for example earlier partitions in the computer route) are dropped.
            return this.TryCreateSearchDefinitions(pathToImage, tempFolderPath, platform, searchLevel, searchLocations, paths, credentialStorePath,
                isCredentialStoreLocatedInsideTheImage, sourceEvidenceId, decryptionContext, out searchDefinitions) ?
                searchDefinitions : Enumerable.Empty<ISearchDefinition>();
        }

        public bool TryCreateSearchDefinitions(string pathToImage, string tempFolderPath,
            Platform platform, SearchLevel searchLevel, IReadOnlyCollection<Zaldaro.Artifacts.Api.Engine.SearchType> searchLocations,
            IReadOnlyCollection<string> paths, Guid sourceEvidenceId, out IList<ISearchDefinition> searchDefinitions)
        {
            // Defaults: empty credential store path, not inside the image, no decryption context,
            // and logicalImageOnly false.
            return this.TryCreateSearchDefinitions(pathToImage, tempFolderPath, platform, searchLevel, searchLocations, paths,
                string.Empty, false, sourceEvidenceId, null, out searchDefinitions);
        }

        public bool TryCreateSearchDefinitions(string pathToImage, string tempFolderPath,
            Platform platform, SearchLevel searchLevel, IReadOnlyCollection<Zaldaro.Artifacts.Api.Engine.SearchType> searchLocations,
            IReadOnlyCollection<string> paths, string credentialStorePath, bool isCredentialStoreLocatedInsideTheImage,
            Guid sourceEvidenceId, IDecryptionContext decryptionContext,
            out IList<ISearchDefinition> searchDefinitions)
        {
            // Forwards with logicalImageOnly false, so sector-based and mobile images are also
            // tried.
            return this.TryCreateSearchDefinitions(pathToImage, tempFolderPath, platform, searchLevel, searchLocations, paths,
                credentialStorePath, isCredentialStoreLocatedInsideTheImage, sourceEvidenceId, decryptionContext, false, out searchDefinitions);
        }

        public bool TryCreateSearchDefinitions(string pathToImage, string tempFolderPath,
            Platform platform, SearchLevel searchLevel, IReadOnlyCollection<Zaldaro.Artifacts.Api.Engine.SearchType> searchLocations,
            IReadOnlyCollection<string> paths, string credentialStorePath, bool isCredentialStoreLocatedInsideTheImage,
            Guid sourceEvidenceId, IDecryptionContext decryptionContext,
            bool logicalImageOnly, out IList<ISearchDefinition> searchDefinitions)
        {
            // Gives callers a non-null list even when the result is false; the UFD and computer
            // routes replace it with their own list.
            searchDefinitions = new List<ISearchDefinition>();
            // Loaders are checked before any extension test, so an image a loader claims never
            // reaches the logical, computer or mobile routes, even if no loader later reports
            // CanHandle.
            if (_searchLocationLoaders.Any(x=>x.IsResponsibleFor(platform, pathToImage)))
            {
                return this.TryCreateUfdSearchDefinition(pathToImage, tempFolderPath, platform, 
                    paths, searchLevel, credentialStorePath, isCredentialStoreLocatedInsideTheImage, out searchDefinitions);
            }

            // Logical images yield at most one definition, and the result of this branch is final:
            // a failed logical parse does not fall through to the sector or mobile routes.
            if(_imageFileExtensionManager.IsSupportedLogicalImage(pathToImage))
            {
                ISearchDefinition logicalImageDefinition;
                bool successful = this.TryGetLogicalSearchDefinition(pathToImage, tempFolderPath, platform, paths, searchLevel, credentialStorePath,
                    isCredentialStoreLocatedInsideTheImage, sourceEvidenceId, decryptionContext, out logicalImageDefinition);

                if (successful)
                {
                    searchDefinitions.Add(logicalImageDefinition);
                }

                return successful;
            }

            //only try for sector based pathToImage or for UFD / AD1 files.
            if (logicalImageOnly)
            {
                // With logicalImageOnly set, a non-logical, non-loader image is reported as a
                // failure with an empty list.
                return false;
            }

            // Platforms inside IMAGES_ALL or UFD go through partition parsing; every other
            // platform is treated as a mobile image with a single definition.
            if (PlatformHelper.PlatformIsWithin(platform, Platform.IMAGES_ALL | Platform.UFD))
            {
                return this.TryCreateComputerSearchDefinitions(pathToImage, platform, searchLevel, searchLocations, paths, sourceEvidenceId, out searchDefinitions);
            }

            ISearchDefinition searchDefinition;
            bool mobileSearchDefinitionSuccess = this.TryCreateMobileSearchDefinition(pathToImage, platform, searchLevel, paths, credentialStorePath,
                isCredentialStoreLocatedInsideTheImage, sourceEvidenceId, out searchDefinition);
            if (mobileSearchDefinitionSuccess)
            {
                searchDefinitions.Add(searchDefinition);
            }
            return mobileSearchDefinitionSuccess;
        }

        /// <summary>
        /// Parses the image into a drive location, its partitions and a volume map, then emits one
        /// definition per usable partition (or per container volume), sector definitions where the
        /// requested level is unavailable, and an unpartitioned-space definition when the parser
        /// reports one. Returns false if parsing fails or a partition supports neither the
        /// requested level nor sector level.
        /// </summary>
        private bool TryCreateComputerSearchDefinitions(string pathToImage, Platform platform,
            SearchLevel searchLevel, IReadOnlyCollection<Zaldaro.Artifacts.Api.Engine.SearchType> searchLocations, 
            IReadOnlyCollection<string> paths, Guid sourceEvidenceId, 
            out IList<ISearchDefinition> searchDefinitions)
        {
            searchDefinitions = new List<ISearchDefinition>();
            // Filled by ParseDriveImage and keyed by volume id; a partition's entry here replaces
            // the partition's own location info below.
            var volumes = new Dictionary<string, ILocationInfo>();
            var partitionLocationInfos = new List<ILocationInfo>();
            bool existsUnpartitioned = false;
                ILocationInfo locationInfo = null;
                string currentPath = pathToImage;
                var successfulParse = false;
                // Allows exactly one retry with a VMDK descriptor path; cleared after the first
                // descriptor failure so a second one ends the loop.
                var platformValid = true;
                Exception lastEx = null;

                // At most two attempts. Example: the first parse throws
                // VmdkDescriptorNotFoundException; the descriptor path is derived from pathToImage
                // and, if it differs and exists, parsed next. If that also fails, platformValid is
                // already false, currentPath stays null and the loop exits. Any other exception
                // sets currentPath to null and ends the loop at once.
                while (!successfulParse && currentPath != null)
                {
                    try
                    {
                        locationInfo = this._imageUtilities.ParseDriveImage(currentPath, volumes, partitionLocationInfos, out existsUnpartitioned);
                        successfulParse = true;
                    }
                    catch (Exception ex)
                    {
                        lastEx = ex;
                        currentPath = null;
                        if (ex is VmdkDescriptorNotFoundException && platformValid)
                        {
                            var newPath = VmdkFilenameHelper.ConvertToDescriptorPath(pathToImage);
                            //If the new path is the same and we haven't already tried to open it in the loop, no use trying to continue
                            if (!newPath.Equals(pathToImage) && File.Exists(newPath))
                            {
                                currentPath = newPath;
                            }
                            platformValid = false;
                            continue;
                        }
                    }
                }

                // lastEx holds the exception from the final attempt, which is the one logged.
                if (!successfulParse)
                {
                    this._logErrorCallback("An exception was caught while parsing the image: " + pathToImage, lastEx);
                    return false;
                }

                // Parsing can succeed yet return no drive location, which is reported separately
                // with no exception.
                if (locationInfo == null)
                {
                    this._logErrorCallback("The image '" + pathToImage + "' cannot be parsed", null);
                    return false;
                }

                // The drive-level location always takes the requested platform and paths, since
                // the sector and unpartitioned definitions below are built from it.
                locationInfo.Platform = platform;
                locationInfo.Path = paths.ToList();

                // With no partitions the whole image is searched at sector level; the warning
                // fires for any other requested level, triage included.
                if (partitionLocationInfos.Count < 1)
                {
                    if (searchLevel != SearchLevel.Sector)
                    {
                        this._warnDefaultToSectorCallback?.Invoke(locationInfo, searchLevel.ToString());
                    }
                    searchDefinitions.Add(this._sectorLevelSearchDefinitionFactory.Create(locationInfo, SearchDefType.Image));
                }
                else if (partitionLocationInfos.Count == 1 && partitionLocationInfos[0].FileSystem == null)
                {
                    // A single partition with no file system becomes a sector search over that
                    // partition, without a level check or warning.
                    searchDefinitions.Add(this._sectorLevelSearchDefinitionFactory.Create(partitionLocationInfos[0], SearchDefType.Image));
                }
                else
                {
                    foreach (var info in partitionLocationInfos)
                    {
                        // Prefers the volume entry keyed by the partition's volume id, falling
                        // back to the partition info itself.
                        var part = volumes.ContainsKey(info.VolumeId) ? volumes[info.VolumeId] : info;
                        if (part != null)
                        {
                            var firstPath = paths.FirstOrDefault();
                            // The requested paths replace the partition's own only when a first
                            // path exists and is not a lone backslash. Example: paths ["\"] or an
                            // empty collection leaves part.Path unchanged; ["\Users"] replaces it.
                            if (firstPath?.Equals(@"\") == false)
                            {
                                part.Path = paths.ToList();
                            }
                            part.Platform = platform;

                            var customSearchTypes = this._searchTypeManager.CustomSearchTypesForLocation(part);
                            // The location's custom search types are treated as the set of search
                            // levels it supports.
                            var availableSearchLevels = new HashSet<SearchLevel>(customSearchTypes);
                            if (availableSearchLevels.Contains(searchLevel))
                            {
                                // FilesAndFolders when the location's first path points below the
                                // root, otherwise a whole-image search.
                                SearchDefType searchMethod = UseFilesAndFoldersSearchType(part) ? SearchDefType.FilesAndFolders : SearchDefType.Image;
                                var searchDefinition = new SearchDefinition(searchMethod)
                                {
                                    LocationInfo = part
                                };
                                // Search types come from the partition, the requested level and
                                // the caller's selected search locations.
                                var searchTypesForDefinition = this._searchTypeManager.GetSearchTypesForDefinition(part, searchLevel, searchLocations);
                                searchDefinition.AddSearchTypes(searchTypesForDefinition);
                                searchDefinition.SearchLevel = searchLevel;
                                searchDefinitions.Add(searchDefinition);

                                // A container file system searched from its root is expanded into
                                // one definition per container volume, each copied from this one.
                                if (searchDefinition.LocationInfo.FileSystem is IContainerFileSystem containerFileSystem && (searchDefinition.LocationInfo.Path == null || searchDefinition.LocationInfo.Path.Count == 0))
                                {
                                    //add triage definitions for all of the decrypted volumes
                                    if (SearchLevel.Triage.Equals(searchLevel))
                                    {
                                        // At triage level only the per-volume definitions remain;
                                        // at other levels the container-level definition is kept
                                        // alongside them.
                                        searchDefinitions.Remove(searchDefinition);
                                    }
                                    foreach (var containerVolume in containerFileSystem.Container.Volumes)
                                    {
                                        // Volumes reporting a reason are logged to both the CLI
                                        // logger and the general logger, then skipped.
                                        if (containerVolume.ReasonNotSearchable != null)
                                        {
                                            string unsearchableVolumeMessage = @"Unsearchable volume detected, '" + containerVolume.FriendlyName + "' will not be added to search: " + containerVolume.ReasonNotSearchable.Value;
                                            CliLogger.Instance.Info(unsearchableVolumeMessage);
                                            Logger.Info(unsearchableVolumeMessage);
                                            continue;
                                        }

                                        // Copies the partition location and narrows its path to
                                        // the single volume identifier.
                                        var locInfo = new LocationInfo(part)
                                        {
                                            Path = new List<string>
                                            {
                                                containerVolume.Identifier
                                            }
                                        };
                                        // Copies the parent definition's settings; its search
                                        // types are then recomputed for the volume's own location.
                                        var sd = new SearchDefinition(searchDefinition)
                                        {
                                            LocationInfo = locInfo
                                        };
                                        sd.SearchTypes = new System.Collections.ObjectModel.ReadOnlyCollection<Zaldaro.Artifacts.Api.Engine.SearchType>(this._searchTypeManager
                                            .GetSearchTypesForDefinition(locInfo, searchLevel, searchLocations).ToList());
                                        searchDefinitions.Add(sd);
                                    }
                                }
                            }
                            else if (availableSearchLevels.Contains(SearchLevel.Sector))
                            {
                                //sector as a last resort.
                                if (!SearchLevel.Triage.Equals(searchLevel))
                                {
                                    // The warning receives the partition info, while the sector
                                    // definition is built over the resolved volume entry. At
                                    // triage level the partition is skipped with no definition and
                                    // no warning.
                                    this._warnDefaultToSectorCallback?.Invoke(info, searchLevel.ToString());
                                    searchDefinitions.Add(this._sectorLevelSearchDefinitionFactory.Create(part, SearchDefType.Image));
                                }
                            }
                            else
                            {
                                //error
                                this._logErrorCallback($"The search level '{searchLevel}' is not available for image '{pathToImage}'.", null);
                                // Stops processing of remaining partitions; definitions added so
                                // far stay in the out list, but the result is false.
                                return false;
                            }
                        }
                    }

                }

                // Unpartitioned space gets its own whole-image definition at the Unpartitioned
                // level, except at triage level.
                if (existsUnpartitioned)
                {
                    if (!SearchLevel.Triage.Equals(searchLevel))
                    {
                        var searchDefinition = new SearchDefinition(SearchDefType.Image);
                        // Uses the drive location and GetSearchTypes without the caller's search
                        // locations, unlike the partition definitions.
                        searchDefinition.AddSearchTypes(this._searchTypeManager.GetSearchTypes(locationInfo, SearchLevel.Unpartitioned));
                        searchDefinition.LocationInfo = SearchLocationHelper.GetUnpartitionedLocationInfo(locationInfo);

                        searchDefinitions.Add(searchDefinition);
                    }

                }

            // Every definition built here, sector and per-volume ones included, is tagged with the
            // same evidence id.
            foreach (var searchDefinition in searchDefinitions)
            {
                searchDefinition.SourceEvidenceId = sourceEvidenceId;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the first path, after any container prefix is stripped, is not the
        /// root of the location's file system; an empty path list gives false.
        /// </summary>
        private bool UseFilesAndFoldersSearchType(IRootSourceLocationInfo locationInfo)
        {
            var paths = locationInfo.Path;
            if (locationInfo.FileSystem is IContainerFileSystem cfs)
            {
                // Strips the container part so a path that names only a container volume's root
                // counts as root.
                paths = paths.Select(cfs.RemoveContainerFromPath).ToList();
            }

            return paths?.Count >= 1 && !PathHelper.IsRootPath(paths.First(), locationInfo.FileSystem.FilePathSeparator);
        }

        /// <summary>
        /// Parses the image and builds one whole-image definition over the drive location,
        /// switching to a supported mobile file system from the parsed volumes when one is found.
        /// Only NotLicensedException is caught here; other parse exceptions reach the caller.
        /// </summary>
        private bool TryCreateMobileSearchDefinition(string pathToImage, Platform platform, SearchLevel searchLevel,
            IReadOnlyCollection<string> paths, string credentialStorePath, bool isCredentialStoreLocatedInsideTheImage, Guid sourceEvidenceId, out ISearchDefinition searchDefinition)
        {
            var volumes = new Dictionary<string, ILocationInfo>();
            var partitionLocationInfos = new List<ILocationInfo>();
            ILocationInfo driveLocationInfo;
            bool existsUnpartitioned;
            try
            {
                driveLocationInfo = this._imageUtilities.ParseDriveImage(pathToImage, volumes, partitionLocationInfos, out existsUnpartitioned);
            }
            catch (NotLicensedException)
            {
                // Failures still set a non-null placeholder definition, though callers only use it
                // when true is returned.
                searchDefinition = new SearchDefinition(SearchDefType.Image);
                return false;
            }

            if (driveLocationInfo == null)
            {
                searchDefinition = new SearchDefinition(SearchDefType.Image);
                return false;
            }

            // The out flag from the mobile file system lookup is discarded.
            var first = this._imageUtilities.SupportedMobileFilesystem(platform, volumes.Values, out bool _);
            driveLocationInfo.Path = paths.ToList();
            if (platform == Platform.IOS_BACKUP)
            {
                // For iOS backups the drive location becomes an iOS-backup location over the first
                // mobile file system, with that file system's info and id.
                if (first != null)
                {
                    driveLocationInfo = this._locationInfoFactory.CreateForIosBackupImage(first.FileSystem, PathHelper.GetFileFromPath(pathToImage), pathToImage,
                        paths.ToList(), credentialStorePath, isCredentialStoreLocatedInsideTheImage);
                    driveLocationInfo.FileSystemInfo = first.FileSystemInfo;
                    driveLocationInfo.FileSystemId = first.FileSystemId;
                }
                else
                {
                    // Without a mobile file system the backup keeps the parsed drive location.
                    Logger.Warn("No fileSystem for Ios Backup, default to standard location info.");
                }
            }
            else if (first != null)
            {
                driveLocationInfo.FileSystem = first.FileSystem;
                driveLocationInfo.FileSystemInfo = first.FileSystemInfo;
                driveLocationInfo.FileSystemId = first.FileSystemId;
            }

            driveLocationInfo.Platform = platform;
            // The type is set to FileSystem regardless of which branch built the location.
            driveLocationInfo.Type = LocationSelectItemType.FileSystem; //force filesystem

            searchDefinition = new SearchDefinition(SearchDefType.Image)
            {
                LocationInfo = driveLocationInfo,
                SearchLevel = searchLevel,
                SourceEvidenceId = sourceEvidenceId
            };
            ((SearchDefinition)searchDefinition).AddSearchTypes(this._searchTypeManager.GetSearchTypes(driveLocationInfo, searchLevel));
            return true;
        }

        /// <summary>
        /// Opens the logical image as a file system, using the temp folder, and builds one
        /// files-and-folders definition over it. Creation errors are logged and yield false with a
        /// null definition.
        /// </summary>
        private bool TryGetLogicalSearchDefinition(string pathToImage, string tempFolderPath, Platform platform,
            IReadOnlyCollection<string> paths, SearchLevel searchLevel, string credentialStorePath, 
                                                    bool isCredentialStoreLocatedInsideTheImage, Guid sourceEvidenceId, 
                                                    IDecryptionContext decryptionContext, out ISearchDefinition searchDefinition)
        {
            searchDefinition = null;
            IFileSystem fileSystem;
            {
                try
                {
                    fileSystem = _logicalImageFileSystemFactory.Create(pathToImage, tempFolderPath);
                }
                catch (Exception ex)
                {
                    _logErrorCallback("An exception was caught while parsing the image: " + pathToImage, ex);
                    return false;
                }
            }

            // Null file systems are handled by the callee, so a factory returning null also yields
            // false.
            return TryGetLogicalSearchDefinitionWithFilesystem(pathToImage, platform, paths, searchLevel, fileSystem, credentialStorePath, isCredentialStoreLocatedInsideTheImage, sourceEvidenceId, decryptionContext, out searchDefinition);
        }

        /// <summary>
        /// Shared by the logical-image route and the UFD route, which passes the file system its
        /// loader already built instead of opening the image again.
        /// </summary>
        private bool TryGetLogicalSearchDefinitionWithFilesystem(string pathToImage, Platform platform,
            IReadOnlyCollection<string> paths, SearchLevel searchLevel, IFileSystem fileSystem, string credentialStorePath, 
            bool isCredentialStoreLocatedInsideTheImage, Guid sourceEvidenceId, 
            IDecryptionContext decryptionContext, out ISearchDefinition searchDefinition)
        {
            searchDefinition = null;
            if (fileSystem == null)
            {
                return false;
            }
            // An empty path collection becomes a single empty string, so the location always has
            // at least one path entry.
            var locationInfo = this._locationInfoFactory.CreateForImage(platform, fileSystem, pathToImage,
                !paths.Any() ? new List<string> { string.Empty } : paths.ToList(), pathToImage, null,
                pathToImage, credentialStorePath, isCredentialStoreLocatedInsideTheImage);
            // Marked as user selected and carrying the decryption context, which the UFD route
            // passes as null.
            searchDefinition = new SearchDefinition(SearchDefType.FilesAndFolders)
            {
                LocationInfo = locationInfo,
                UserSelected = true,
                SearchLevel = searchLevel,
                SourceEvidenceId = sourceEvidenceId,
                DecryptionContext = decryptionContext
            };
            return true;
        }

        /// <summary>
        /// Uses the loader that reports CanHandle to list the images described by the UFD file,
        /// then builds a logical or mobile definition for each image that exists on disk. Returns
        /// false only when no loader matches or loading throws; images that are missing or fail to
        /// build are skipped, and true is returned even if none were added.
        /// </summary>
        private bool TryCreateUfdSearchDefinition(string pathToUfd, string tempFolderPath, Platform platform,
            IReadOnlyCollection<string> paths, SearchLevel searchLevel, 
            string credentialStorePath, bool isCredentialStoreLocatedInsideTheImage, out IList<ISearchDefinition> searchDefinitions)
        {
            searchDefinitions = new List<ISearchDefinition>();
            var loader = _searchLocationLoaders.FirstOrDefault(x => x.CanHandle(platform, pathToUfd));
            if (loader == null)
            {
                // A fresh ArgumentException is passed only so the log entry carries an exception.
                _logErrorCallback("The UFD file " + pathToUfd + " appears to be corrupt, and cannot be parsed.", new ArgumentException());
                return false;
            }
            
            IEnumerable<ILocationInfo> locationInfos;
            try
            {
                // Blocks on the loader's task; exceptions raised inside the task arrive wrapped in
                // AggregateException, while the segment exceptions below are caught only when
                // thrown directly by the call.
                locationInfos = loader.CreateLocationInfo(pathToUfd, platform, new NativeFileSystem()
                    , CancellationToken.None).Result;
            }
            catch (AggregateException ax)
            {
                // Each inner exception is logged separately against the same UFD path.
                foreach (var inner in ax.InnerExceptions)
                {
                    _logErrorCallback("An exception was caught while parsing the image: " + pathToUfd, inner);
                }
                return false;
            }
            catch (MissingSegmentException ex)
            {
                _logErrorCallback("An exception was caught while parsing the image: " + pathToUfd, ex);
                return false;
            }
            catch (InvalidSegmentException ie)
            {
                _logErrorCallback("An exception was caught while parsing the image: " + pathToUfd, ie);
                return false;
            }

            var filename = Path.GetFileName(pathToUfd);
            foreach (var info in locationInfos)
            {
                // An image path that does not exist as given is resolved by substituting it for
                // the UFD file name. Example: pathToUfd "\cases\phone.ufd" and ImagePath
                // "phone.zip" give "\cases\phone.zip". String.Replace swaps every occurrence of
                // the file name in the path.
                var pathToDefinitionImage = File.Exists(info.ImagePath)? info.ImagePath : pathToUfd.Replace(filename, info.ImagePath);
                // Images that still cannot be found are skipped without logging.
                if (File.Exists(pathToDefinitionImage))
                {
                    ISearchDefinition searchDefinition;
                    bool success;

                    if (_imageFileExtensionManager.IsSupportedLogicalImage(pathToDefinitionImage))
                    {
                        // Each image definition gets a new evidence id, and no decryption context.
                        success = TryGetLogicalSearchDefinitionWithFilesystem(pathToDefinitionImage,
                            platform, paths, searchLevel, info.FileSystem, credentialStorePath, isCredentialStoreLocatedInsideTheImage, Guid.NewGuid(), null, out searchDefinition);
                    }
                    else
                    {
                        success = TryCreateMobileSearchDefinition(pathToDefinitionImage, platform, searchLevel, paths, 
                            credentialStorePath, isCredentialStoreLocatedInsideTheImage, Guid.NewGuid(), out searchDefinition);
                    }

                    if (success)
                    {
                        // Stores the image path relative to the UFD file's folder.
                        searchDefinition.LocationInfo.RelativeImagePath =
                            PathHelper.SimpleMakeRelativePath(pathToDefinitionImage, Path.GetDirectoryName(pathToUfd));
                        searchDefinitions.Add(searchDefinition);
                    }
                }
            }
            return true;
        }
    }
}
