/*
 * Builds the source chain for a file or folder search location. GetPhysicalDriveSource finds or
 * adds a root source for the disk, keyed by its system ID. The location converter then adds a
 * logical source under that root. CreateSource adds the location itself as a child of the logical
 * source. A file location becomes an Image when nested container detection finds something in it.
 * Both the disk source and the location source are recorded in ExploredSources, so later locations
 * on the same disk reuse the disk source, and repeat requests for the same path reuse the location
 * source.
 */
using System.IO;
using System.Linq;
using DiscUtils;
using DiscUtils.IosBackup;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Disk;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class PhysicalDriveRootSourceFactory : IRootSourceTypeFactory
    {
        private readonly IManagerProvider _managerProvider;
        private readonly IEngineTranslator<ScanPlatformType, Platform> _scanPlatformTranslator;
        private readonly ILocationToSourceConverter _locationToSourceConverter;
        private readonly INestedContainerManager _nestedContainerManager;
        private readonly IRootSourceHelper _rootSourceHelper;
        private readonly ITempFileManager _tempFileManager;

        public PhysicalDriveRootSourceFactory(IManagerProvider managerProvider, 
            IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator,
            ILocationToSourceConverter locationToSourceConverter, 
            INestedContainerManager nestedContainerManager,
            IRootSourceHelper rootSourceHelper, 
            ITempFileManager tempFileManager)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(scanPlatformTranslator, nameof(scanPlatformTranslator));
            Contract.RequireNotNull(locationToSourceConverter, nameof(locationToSourceConverter));
            Contract.RequireNotNull(nestedContainerManager, nameof(nestedContainerManager));
            Contract.RequireNotNull(rootSourceHelper, nameof(rootSourceHelper));
            Contract.RequireNotNull(tempFileManager, nameof(tempFileManager));

            _managerProvider = managerProvider;
            _scanPlatformTranslator = scanPlatformTranslator;
            _locationToSourceConverter = locationToSourceConverter;
            _nestedContainerManager = nestedContainerManager;
            _rootSourceHelper = rootSourceHelper;
            _tempFileManager = tempFileManager;
        }

        /// <summary>
        /// Accepts a location only when its own type is File or Directory and it does not sit
        /// inside an Image container. The search's source type must also be neither Clone nor
        /// RemoteImage. For example, a Directory location in a RemoteImage search is left for
        /// another factory.
        /// </summary>
        public bool IsSourceTypeSupported(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo)
        {
            return rootSourceLocation.IsFileOrFolderLocation() && rootSourceLocation.ContainerSourceType != SourceType.Image &&
                   searchInfo.SourceType != SourceType.Clone && searchInfo.SourceType != SourceType.RemoteImage;
        }

        public ISource CreateSource(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo, ISearchDefinition searchDef, IRootSourceLocationInfo locationInfo, string location, string sourceLocation, CreateSourceForPath createSourceForPath)
        {
            // The disk source is resolved first because the logical source and the location source
            // are both created beneath it.
            ISource physicalDriveSource = GetPhysicalDriveSource(searchInfo, locationInfo);
            IFile file = null;
            var locationSourceType = rootSourceLocation.LocationSourceType;

            if (locationSourceType == SourceType.File)
            {
                // If FileSystem is null or the lookup fails, no detection runs and the location
                // keeps the File type.
                if (searchInfo.FileSystem?.TryGetFile(location, out file) ?? false)
                {
                    // The temporary directory exists only for the Detect call and is disposed
                    // right after it.
                    using (var tempDir = _tempFileManager.CreateDirectory())
                    {
                        // Any result other than BacklogItem.None means the file holds a nested
                        // container, so it is added as an Image source instead of a File source.
                        if (_nestedContainerManager.Detect(file, searchDef, searchInfo, tempDir.DirectoryPath) != BacklogItem.None)

                        {
                            locationSourceType = SourceType.Image;
                        }
                    }
                }
            }

            var logicalSource = _locationToSourceConverter.CreateSourceForLocation(physicalDriveSource, searchInfo.ScanInformation.ExploredSources, locationInfo);
            // The displayed path joins the directory part of location with sourceLocation and
            // passes the result through FormatRootSourcePath. For example, "C:\Data\a.zip" with
            // "a.zip" gives "C:\Data\a.zip" before formatting.
            var rootSource = _managerProvider.Source
                                             .AddChildSource(logicalSource.Value, locationSourceType, location, location, _rootSourceHelper.FormatRootSourcePath(
                                                                 PathHelper.CombinePaths(PathHelper.GetDirectoryFromPath(location), sourceLocation), searchInfo));
            // The source is registered under the raw location, so RootSourceFactory's SourceExists
            // check returns this source on a later request for the same path.
            searchInfo.ScanInformation.ExploredSources.AddSource(location, rootSource);

            return rootSource;
        }

        private ISource GetPhysicalDriveSource(ISearchInformation searchInfo, IRootSourceLocationInfo locationInfo)
        {
            ISource physicalDriveSource;
            var systemId = searchInfo.VolumeInfo.Disk.SystemId;
            // The lookup key starts as the disk's system ID and may get a suffix below.
            var firstLevelOfSource = systemId;

            if (locationInfo is IIosBackupLocationInfo iosBackupLocationInfo)
            {
                // An iOS backup whose file system has a keybag gets a key of its own. For example,
                // system ID "ABC" with a backup folder "Backup1" gives "ABC-Backup1", kept apart
                // from the plain disk key.
                if (iosBackupLocationInfo.FileSystem is IIosBackupFileSystem iosBackupFileSystem && iosBackupFileSystem.KeybagForFileSystem != null)
                {
                    var iosBackupSource = iosBackupLocationInfo.Path.Last().GetPossibleFilename();
                    firstLevelOfSource += $"-{iosBackupSource}";
                }
            }

            if (searchInfo.ScanInformation.ExploredSources.Contains(firstLevelOfSource))
            {
                // Lookup uses the same key that was checked above.
                physicalDriveSource = searchInfo.ScanInformation.ExploredSources.GetSourceByPath(firstLevelOfSource);
                var platformAttributes = _managerProvider.Source.GetSourceAttributes(physicalDriveSource);
                // Every stored attribute value must parse as a Platform, or the check throws. All
                // is true on an empty attribute list, so a source with no attributes is also reset
                // to the Unknown platform.
                var isValidPlatform = platformAttributes.All(x => _rootSourceHelper.CheckValidMobileOrComputerPlatform(x.Value, locationInfo.Platform));
                if (isValidPlatform)
                    _managerProvider.Source.UpdateSourceAttribute(physicalDriveSource, SourceAttributeType.ScanPlatformType.ToString(), ((int)_scanPlatformTranslator.ToApiType(Platform.Unknown)).ToString());
            }
            else
            {
                // A new root source uses the system ID for all three string arguments, but it is
                // recorded under firstLevelOfSource, which may carry the backup suffix.
                physicalDriveSource = _managerProvider.Source.AddRootSource(searchInfo.SourceType, systemId, systemId, systemId);
                _managerProvider.Source.AddSourceAttribute(physicalDriveSource, SourceAttributeType.ScanPlatformType, ((int)_scanPlatformTranslator.ToApiType(locationInfo.Platform))
                                                                                                                                                .ToString());

                searchInfo.ScanInformation.ExploredSources.AddSource(firstLevelOfSource, physicalDriveSource);
            }

            return physicalDriveSource;
        }
    }
}
