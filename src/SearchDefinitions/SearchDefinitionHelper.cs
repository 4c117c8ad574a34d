/*
 * Resolves a DiscUtils file system for a search definition and stores it in the definition's
 * LocationInfo, choosing how by the definition's type, image path, shadow copy id and mobile
 * platform. LoadFileSystem is the entry point. It leaves definitions with no location info, or
 * with a file system already set, untouched. Otherwise it takes the first matching case in a fixed
 * chain and logs the resulting file system type. Private helpers handle cloud locations and iOS
 * backups. UpdateFileSystemForKeychainProxyLocations only reads file systems already set on the
 * definitions, so it gives keychain proxies a useful value once LoadFileSystem has filled those
 * in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using DiscUtils;
using DiscUtils.Android;
using DiscUtils.DotNetWrapper;
using DiscUtils.DriveUtilities;
using DiscUtils.FileSystems;
using DiscUtils.FileSystems.Ntfs;
using DiscUtils.IosBackup;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Decryption;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Logging;
using Zaldaro.Utilities.Helpers;
using IFileSystem = DiscUtils.IFileSystem;
using IFileSystemFactory = DiscUtils.FileSystems.IFileSystemFactory;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    [SuppressMessage("ReSharper", "StyleCop.SA1652", Justification = "Adding documentation to project is low priority.")]
    public class SearchDefinitionHelper : ISearchDefinitionHelper
    {
        /// <summary>
        /// The factories and the checker are injected once and used by the branches of
        /// LoadFileSystem for the lifetime of the helper.
        /// </summary>
        private readonly INtfsFileSystemFactory _ntfsFileSystemFactory;
        private readonly IIosBackupChecker _iosBackupChecker;
        private readonly IAndroidFileSystemFactory _androidFileSystemFactory;
        private readonly IIosBackupFileSystemFactory _iosBackupFileSystemFactory;
        private readonly ILogicalImageFileSystemFactory _logicalImageFileSystemFactory;
        /// <summary>
        /// Supplies the disk model either for the running machine or for an image file.
        /// </summary>
        private readonly IDiskModelFactory _diskModelFactory;

        public SearchDefinitionHelper(INtfsFileSystemFactory ntfsFileSystemFactory, IIosBackupChecker iosBackupChecker, IAndroidFileSystemFactory androidFileSystemFactory, IIosBackupFileSystemFactory iosBackupFileSystemFactory, ILogicalImageFileSystemFactory logicalImageFileSystemFactory, IDiskModelFactory diskModelFactory)
        {
            Contract.RequireNotNull(ntfsFileSystemFactory, nameof(ntfsFileSystemFactory));
            Contract.RequireNotNull(iosBackupChecker, nameof(iosBackupChecker));
            Contract.RequireNotNull(androidFileSystemFactory, nameof(androidFileSystemFactory));
            Contract.RequireNotNull(logicalImageFileSystemFactory, nameof(logicalImageFileSystemFactory));
            Contract.RequireNotNull(diskModelFactory, nameof(diskModelFactory));

            _ntfsFileSystemFactory = ntfsFileSystemFactory;
            _iosBackupChecker = iosBackupChecker;
            _androidFileSystemFactory = androidFileSystemFactory;
            _iosBackupFileSystemFactory = iosBackupFileSystemFactory;
            _logicalImageFileSystemFactory = logicalImageFileSystemFactory;
            _diskModelFactory = diskModelFactory;
        }

        /// <summary>
        /// Changes searchDefinition.LocationInfo in place and returns nothing. When no branch
        /// succeeds, FileSystem stays null, so callers must check it afterwards. tempFolderPath
        /// goes to the factories that extract images or Android backups, and caseOutputDirectory
        /// goes to iOS backup loading.
        /// </summary>
        public void LoadFileSystem(ISearchDefinition searchDefinition, string tempFolderPath, string caseOutputDirectory)
        {
            // Returning early keeps a file system that is already loaded, so a second call for the
            // same definition does nothing.
            if (searchDefinition.LocationInfo == null || searchDefinition.LocationInfo.FileSystem != null)
            {
                return;
            }

            // && binds tighter than ||, so this branch is taken for any Drive definition, or for
            // any definition that has an image path and a device id of zero or more. For example,
            // ImagePath set with PhysicalDeviceId 0 lands here, while PhysicalDeviceId -1 falls
            // through to the later image-path branch. Because this test comes first, a Drive
            // definition with a shadow copy id is resolved as a plain volume.
            if (searchDefinition.SearchDefinitionType == SearchDefType.Drive || !string.IsNullOrEmpty(searchDefinition.LocationInfo.ImagePath) && searchDefinition.LocationInfo.PhysicalDeviceId >= 0)
            {
                // An empty or whitespace image path means the disks of the live machine; otherwise
                // the disk model is built from the image.
                var diskModel = string.IsNullOrWhiteSpace(searchDefinition.LocationInfo.ImagePath) ? _diskModelFactory.GetRunningSystem() : _diskModelFactory.Create(searchDefinition.LocationInfo.ImagePath);

                // The volume is matched by device id and volume id. The match's file system and
                // both ids are copied back onto the definition.
                var locationInfo = SearchLocationHelper.GetVolumeLocationInfo(diskModel, searchDefinition.LocationInfo.PhysicalDeviceId, searchDefinition.LocationInfo.VolumeId, searchAllDrives: true);

                // With no matching volume, the definition keeps a null file system.
                if (locationInfo != null)
                {
                    Logger.Debug("loading volume location info from SearchLocationHelper.GetVolumeLocationInfo");
                    searchDefinition.LocationInfo.FileSystem = locationInfo.FileSystem;
                    searchDefinition.LocationInfo.VolumeId = locationInfo.VolumeId;
                    searchDefinition.LocationInfo.PhysicalDeviceId = locationInfo.PhysicalDeviceId;
                }
            }
            else if (!searchDefinition.LocationInfo.VolumeShadowCopyId.Equals(Guid.Empty))
            {
                var diskModel = string.IsNullOrWhiteSpace(searchDefinition.LocationInfo.ImagePath) ? _diskModelFactory.GetRunningSystem() : _diskModelFactory.Create(searchDefinition.LocationInfo.ImagePath);

                foreach (var physicalDrive in diskModel.PhysicalDrives)
                {
                    // With an image, every physical drive is searched; on the running system, only
                    // the drive whose DeviceId matches is searched.
                    if (!string.IsNullOrWhiteSpace(searchDefinition.LocationInfo.ImagePath) || physicalDrive.DeviceId == searchDefinition.LocationInfo.PhysicalDeviceId)
                    {
                        var volumeInfos = diskModel.PhysicalDiskToLogicalVolumeMap[physicalDrive.DeviceId];

                        foreach (var volume in volumeInfos)
                        {
                            if (volume.Identity == searchDefinition.LocationInfo.VolumeId)
                            {
                                // This stream is used only to detect shadow snapshots and is
                                // disposed when the block ends; the snapshot reader is given its
                                // own stream.
                                using (var volumeStream = volume.Content.GetStream())
                                {
                                    if (VolumeShadowSnapshots.Detect(volumeStream))
                                    {
                                        var vss = new VolumeShadowSnapshots(volume.Content.GetStream());
                                        // The stores are initialised before Stores is read.
                                        vss.InitializeStores();

                                        foreach (var store in vss.Stores)
                                        {
                                            if (store.VssId == searchDefinition.LocationInfo.VolumeShadowCopyId)
                                            {
                                                var snapshot = vss.OpenSnapshot(store);
                                                // The first NTFS file system detected on the
                                                // snapshot content is opened, and First throws if
                                                // none is detected. Returning here also skips the
                                                // debug log at the end of the method.
                                                var fileSystems = _ntfsFileSystemFactory.Detect(snapshot.Content);
                                                searchDefinition.LocationInfo.FileSystem = fileSystems.First().Open(snapshot.Content);
                                                return;
                                            }
                                        }

                                        // If no store matched by VssId, the store names are
                                        // searched instead, comparing the id that each name maps
                                        // to.
                                        foreach (string snapshotName in vss.StoreNameList)
                                        {
                                            if (vss.GetStoreId(snapshotName) == searchDefinition.LocationInfo.VolumeShadowCopyId)
                                            {
                                                var virtualDisk = vss.OpenSnapShot(snapshotName);
                                                var fileSystems = _ntfsFileSystemFactory.Detect(virtualDisk.Content);
                                                searchDefinition.LocationInfo.FileSystem = fileSystems.First().Open(virtualDisk.Content);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (!string.IsNullOrEmpty(searchDefinition.LocationInfo.ImagePath))
            {
                if (searchDefinition.IsMobile)
                {
                    // The backup is read through a native file system rooted at the base of
                    // SourcePath, not of ImagePath.
                    var path = searchDefinition.LocationInfo.SourcePath;
                    var diskDir = PathHelper.GetPathBase(path);
                    var nativeFileSystem = new NativeFileSystem(diskDir);

                    if (searchDefinition.Platform == Platform.AndroidPhone)
                    {
                        // The root is stripped so the factory receives a path relative to that
                        // native file system; for example, with diskDir 'D:\' and path
                        // 'D:\b\x.ab', the value 'b\x.ab' is passed.
                        if (path.StartsWith(diskDir))
                        {
                            path = path.Substring(diskDir.Length);
                        }

                        // Each password is tried in order until one opens the backup; with no
                        // decryption context or no passwords the backup is opened without one.
                        var passwords = searchDefinition.DecryptionContext?.GetPasswords()?.ToList() ?? new List<string>();
                        if (passwords.Count == 0)
                        {
                            passwords.Add(null);
                        }

                        foreach (var password in passwords)
                        {
                            // A null result means the backup could not be opened with this
                            // password, so the next one is tried. If every password fails,
                            // FileSystem stays null and the FilesAndFolders fallback below may
                            // still apply.
                            var androidFileSystem = _androidFileSystemFactory.TryExtractAndroidBackup(path, nativeFileSystem, password, false, tempFolderPath);

                            if (androidFileSystem != null)
                            {
                                searchDefinition.LocationInfo.FileSystem = androidFileSystem;
                                break;
                            }
                        }
                    }
                    else if (searchDefinition.Platform == Platform.iOS)
                    {
                        // The image is first opened as a logical image, and that image is then
                        // searched for an iOS backup folder.
                        var fileSystem = _logicalImageFileSystemFactory.Create(searchDefinition.LocationInfo.ImagePath, tempFolderPath);

                        if (fileSystem != null)
                        {
                            var backupFolderPath = IosBackupHelper.GetBackupFolderPath(fileSystem);
                            DiscUtils.IFileSystem backupFileSystem;
                            // The file system is replaced only when a backup folder is found and
                            // passes the iOS backup check; otherwise it stays null here.
                            if (backupFolderPath != null && TryLoadIosBackupFileSystem(fileSystem, backupFolderPath, caseOutputDirectory, out backupFileSystem))
                            {
                                searchDefinition.LocationInfo.FileSystem = backupFileSystem;
                            }
                        }
                    }
                }

                // This is the fallback for any image-path definition still without a file system,
                // including mobile ones whose backup failed to load. Definitions of other types
                // are left null.
                if (searchDefinition.LocationInfo.FileSystem == null && searchDefinition.SearchDefinitionType == SearchDefType.FilesAndFolders)
                {
                    searchDefinition.LocationInfo.FileSystem = _logicalImageFileSystemFactory.Create(searchDefinition.LocationInfo.ImagePath, tempFolderPath);
                }
            }
            else if (searchDefinition.IsMobile)
            {
                // A FriendlyName starting with two backslashes is a UNC share and is used directly
                // as the root; otherwise the drive label forms a root such as 'E:\'.
                var nativeFileSystem = searchDefinition.LocationInfo.FriendlyName.StartsWith("\\\\")
                    ? new NativeFileSystem(searchDefinition.LocationInfo.FriendlyName)
                    : new NativeFileSystem(searchDefinition.LocationInfo.DriveLabel + ":" + "\\");

                // The file system is set before the iOS check so that the native file system
                // remains when no backup is found there.
                searchDefinition.LocationInfo.FileSystem = nativeFileSystem;

                // Path[0], the first configured path, is taken as the backup folder.
                if (searchDefinition.Platform == Platform.iOS && TryLoadIosBackupFileSystem(nativeFileSystem, searchDefinition.LocationInfo.Path[0], caseOutputDirectory, out var backupFileSystem))
                {
                    searchDefinition.LocationInfo.FileSystem = backupFileSystem;
                }
            }
            else if (searchDefinition.SearchDefinitionType == SearchDefType.FilesAndFolders)
            {
                // Without an image path, the volume is looked up on the disks of the running
                // system.
                var locationInfo = SearchLocationHelper.GetVolumeLocationInfo(_diskModelFactory.GetRunningSystem(),
                    searchDefinition.LocationInfo.PhysicalDeviceId, searchDefinition.LocationInfo.VolumeId, searchAllDrives: true);

                if (locationInfo != null)
                {
                    searchDefinition.LocationInfo.FileSystem = locationInfo.FileSystem;
                    searchDefinition.LocationInfo.VolumeId = locationInfo.VolumeId;
                    searchDefinition.LocationInfo.PhysicalDeviceId = locationInfo.PhysicalDeviceId;
                }
                else if (searchDefinition.LocationInfo.Platform == Platform.CloudBackup)
                {
                    CreateFileSystemForCloud(searchDefinition);
                }
                else if (searchDefinition.LocationInfo.FriendlyName.StartsWith("\\\\") || searchDefinition.LocationInfo.SourceType == SourceType.NetworkShare)
                {
                    searchDefinition.LocationInfo.FileSystem = new NativeFileSystem(searchDefinition.LocationInfo.FriendlyName);
                }
            }

            // This is logged on every path through the method except the shadow copy cases that
            // return early.
            var fileSystemName = searchDefinition.LocationInfo.FileSystem == null ? "null" : searchDefinition.LocationInfo.FileSystem.GetType().ToString();
            Logger.Debug("File system type " + fileSystemName);
        }

        /// <summary>
        /// A proxy can have its own proxy, so every level of each chain is collected before any
        /// file system is assigned.
        /// </summary>
        public void UpdateFileSystemForKeychainProxyLocations(ICollection<ISearchDefinition> searchDefinitions)
        {
            var keychainProxies = new List<Zaldaro.Application.Search.Locations.IIosBackupLocationInfo>();

            // Only definitions whose location is an iOS backup location with a keychain proxy
            // contribute, and each chain starts at that proxy, not at the location itself.
            foreach (var keychainProxyLocation in searchDefinitions.Where(x => x.LocationInfo is Zaldaro.Application.Search.Locations.IIosBackupLocationInfo info && info.KeychainLocationInfoProxy != null).Select(x => ((Zaldaro.Application.Search.Locations.IIosBackupLocationInfo)x.LocationInfo).KeychainLocationInfoProxy))
            {
                keychainProxies.AddRange(FindAnyChainedKeychainProxies(keychainProxyLocation));
            }

            foreach (var keychainProxyLocation in keychainProxies)
            {
                // A proxy that already has a file system keeps it. Otherwise it takes the file
                // system of the first definition with an equal ImagePath, or null when none
                // matches.
                if (keychainProxyLocation.FileSystem == null)
                    keychainProxyLocation.FileSystem = searchDefinitions.FirstOrDefault(x => x.LocationInfo.ImagePath == keychainProxyLocation.ImagePath)?.LocationInfo.FileSystem;
            }
        }

        /// <summary>
        /// Walks the chain, adding the given proxy and each further KeychainLocationInfoProxy until
        /// one is null; for example, A -&gt; B -&gt; null yields [A, B], and a null start yields an
        /// empty list.
        /// </summary>
        private static IEnumerable<Zaldaro.Application.Search.Locations.IIosBackupLocationInfo> FindAnyChainedKeychainProxies(Zaldaro.Application.Search.Locations.IIosBackupLocationInfo topLevelKeychainProxy)
        {
            var keychainProxies = new List<Zaldaro.Application.Search.Locations.IIosBackupLocationInfo>();

            for (var keychainProxy = topLevelKeychainProxy; keychainProxy != null; keychainProxy = keychainProxy.KeychainLocationInfoProxy)
            {
                keychainProxies.Add(keychainProxy);
            }

            return keychainProxies;
        }

        /// <summary>
        /// Uses the server path when FriendlyName parses as a valid UNC path; otherwise it opens
        /// the running system's native file system for the drive letter of FriendlyName's root.
        /// </summary>
        private static void CreateFileSystemForCloud(ISearchDefinition searchDefinition)
        {
            var uncPath = new Io.Files.UncPath(searchDefinition.LocationInfo.FriendlyName);

            if (uncPath.IsValid)
            {
                searchDefinition.LocationInfo.FileSystem = new NativeFileSystem(uncPath.ServerPath);
                return;
            }
            
            // For example, 'c:\Cloud\Data' has the root 'c:\', which is upper-cased to 'C:\' and
            // gives the letter 'C'.
            var driveLetter = Directory.GetDirectoryRoot(searchDefinition.LocationInfo.FriendlyName).ToUpper().First();
            searchDefinition.LocationInfo.FileSystem =  DiscUtils.DiskModel.RunningSystem.OpenNativeFilesystemForDriveLetter(driveLetter);
        }

        /// <summary>
        /// Returns true when backupPath holds an iOS backup. An encrypted backup returns the base
        /// file system unchanged, while an unencrypted one is loaded from that directory into a
        /// backup file system. A null path or a path with no backup returns false and a null file
        /// system.
        /// </summary>
        private bool TryLoadIosBackupFileSystem(IFileSystem baseFileSystem, string backupPath, string caseOutputDirectory, out IFileSystem fileSystem)
        {
            if (backupPath != null && _iosBackupChecker.IsIosBackup(baseFileSystem, backupPath))
            {
                if (_iosBackupChecker.IsIosBackupAndEncrypted(baseFileSystem, backupPath))
                {
                    fileSystem = baseFileSystem;
                    return true;
                }

                fileSystem = _iosBackupFileSystemFactory.LoadFileSystem(
                    baseFileSystem.GetDirectory(backupPath),
                    caseOutputDirectory);

                return true;
            }
            else
            {
                fileSystem = null;
                return false;
            }
        }
    }
}
