// Stand-in for Zaldaro.Application.Search.Locations.LocationInfoFactory, from an assembly that cannot be had here.
// Builds the locations of images, backups and volumes.
using System;
using System.Collections.Generic;
using System.Linq;
using DiscUtils;
using DiscUtils.DriveUtilities;
using DiscUtils.Lvm;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Application.Search.Locations
{
    public class LocationInfoFactory : ILocationInfoFactory
    {
        public ILocationInfo CreateForImage(Platform platform, IFileSystem fileSystem, string friendlyName, List<string> paths,
            string imagePath, IDecryptionContext decryptionContext, string caseSourcePath, string credentialStorePath,
            bool isCredentialStoreLocatedInsideTheImage)
        {
            LocationInfo location;
            var platformName = Convert.ToString(platform) ?? string.Empty;
            if (!string.IsNullOrEmpty(credentialStorePath) && platformName.IndexOf("android", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                location = new AndroidBackupLocationInfo
                {
                    KeystorePath = credentialStorePath,
                    IsKeystoreFileLocatedInsideTheImage = isCredentialStoreLocatedInsideTheImage,
                };
            }
            else if (!string.IsNullOrEmpty(credentialStorePath))
            {
                location = new IosBackupLocationInfo
                {
                    KeychainPath = credentialStorePath,
                    IsKeychainLocatedInsideTheImage = isCredentialStoreLocatedInsideTheImage,
                };
            }
            else
            {
                location = new LocationInfo();
            }

            location.Platform = platform;
            location.FileSystem = fileSystem;
            location.FriendlyName = NameOf(friendlyName, imagePath);
            location.Path = paths?.ToList() ?? new List<string>();
            location.ImagePath = imagePath;
            location.DecryptionContext = decryptionContext;
            location.CaseSourcePath = caseSourcePath ?? location.FriendlyName;
            location.Type = LocationSelectItemType.ImageFile;
            return location;
        }

        public IIosBackupLocationInfo CreateForIosBackupImage(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths)
        {
            return CreateIosBackup(fileSystem, friendlyName, imagePath, paths);
        }

        public IIosBackupLocationInfo CreateForIosBackupImage(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths,
            string keychainPath, bool isKeychainLocatedInsideTheImage)
        {
            var location = CreateIosBackup(fileSystem, friendlyName, imagePath, paths);
            location.KeychainPath = keychainPath;
            location.IsKeychainLocatedInsideTheImage = isKeychainLocatedInsideTheImage;
            return location;
        }

        public IIosBackupLocationInfo CreateForIosBackupImage(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths,
            IKeychainLocationInfo keychainLocationInfo, IIosBackupLocationInfo keychainLocationInfoProxy)
        {
            var location = CreateIosBackup(fileSystem, friendlyName, imagePath, paths);
            location.KeychainPath = keychainLocationInfo?.KeychainPath;
            location.IsKeychainLocatedInsideTheImage = keychainLocationInfo?.IsKeychainLocatedInsideTheImage ?? false;
            location.KeychainLocationInfoProxy = keychainLocationInfoProxy;
            return location;
        }

        public IAndroidBackupLocationInfo CreateForAndroidBackupImage(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths,
            IKeystoreLocationInfo keystoreLocationInfo, IAndroidBackupLocationInfo keystoreLocationInfoProxy)
        {
            var location = new AndroidBackupLocationInfo
            {
                Platform = Platform.AndroidBackup,
                FileSystem = fileSystem,
                FriendlyName = NameOf(friendlyName, imagePath),
                ImagePath = imagePath,
                Path = paths?.ToList() ?? new List<string>(),
                Type = LocationSelectItemType.ImageFile,
                KeystorePath = keystoreLocationInfo?.KeystorePath,
                IsKeystoreFileLocatedInsideTheImage = keystoreLocationInfo?.IsKeystoreFileLocatedInsideTheImage ?? false,
                KeystoreLocationInfoProxy = keystoreLocationInfoProxy,
            };
            location.CaseSourcePath = location.FriendlyName;
            return location;
        }

        /// <summary>A partition location with the first file system of the volume that opens (as SearchLocationHelper does).</summary>
        public ILocationInfo CreateVolumeLocationInfo(IDiskModel diskModel, IPhysicalDrive physicalDrive, ILogicalVolumeInfo logicalVolume,
            int volumeNumber, Platform platform)
        {
            if (diskModel == null || logicalVolume == null)
            {
                return null;
            }

            var friendlySize = SizeHelper.FriendlySize(logicalVolume.Length);
            var volumeLabel = diskModel.GetPartitionLabelOf(physicalDrive, volumeNumber);
            var driveLabel = DriveUtilities.FormatDriveLabel(logicalVolume.DriveLetter);
            var friendlyName = DriveUtilities.FormatVolumeFriendlyName(volumeLabel, logicalVolume.DriveLetter);
            var location = new LocationInfo
            {
                Platform = platform,
                DriveLabel = logicalVolume.DriveLetter,
                FriendlyName = friendlyName,
                CaseSourcePath = friendlyName,
                VolumeId = logicalVolume.Identity,
                PhysicalDeviceId = physicalDrive?.DeviceId ?? -1,
                Size = logicalVolume.Length,
                Type = LocationSelectItemType.Partition,
                IsMountedPartition = physicalDrive == null,
            };

            foreach (var fileSystemInfo in diskModel.GetFileSystems(logicalVolume.Identity))
            {
                IFileSystem fileSystem;
                try
                {
                    fileSystem = fileSystemInfo.Open(logicalVolume);
                }
                catch (Exception ex)
                {
                    DiscUtils.Logging.Logger.Error("Unable to open file system (" + fileSystemInfo.Description + ") on " + friendlyName, ex);
                    fileSystem = null;
                }

                location.FileSystemInfo = fileSystemInfo;
                location.FileSystem = fileSystem;
                if (fileSystem != null)
                {
                    location.FriendlyName = string.Format("{0} ({1}, {2}) {3} {4}", volumeLabel, fileSystem.FriendlyName, friendlySize,
                        fileSystem.VolumeLabel, driveLabel).Trim();
                    location.CaseSourcePath = location.FriendlyName;
                    return location;
                }
            }

            location.FriendlyName = string.Format("{0} ({1}) {2}", volumeLabel, friendlySize, driveLabel).Trim();
            return location;
        }

        private static IosBackupLocationInfo CreateIosBackup(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths)
        {
            var location = new IosBackupLocationInfo
            {
                Platform = Platform.IOSBackup,
                FileSystem = fileSystem,
                FriendlyName = NameOf(friendlyName, imagePath),
                ImagePath = imagePath,
                Path = paths?.ToList() ?? new List<string>(),
                Type = LocationSelectItemType.ImageFile,
            };
            location.CaseSourcePath = location.FriendlyName;
            return location;
        }

        private static string NameOf(string friendlyName, string imagePath)
        {
            return !string.IsNullOrEmpty(friendlyName) ? friendlyName : System.IO.Path.GetFileName(imagePath ?? string.Empty);
        }
    }
}
