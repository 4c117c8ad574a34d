// Stand-in for Zaldaro.Application.Search.Locations.ILocationInfoFactory, from an assembly that cannot be had here.
using System.Collections.Generic;
using DiscUtils;
using DiscUtils.DriveUtilities;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Application.Search.Locations
{
    public interface ILocationInfoFactory
    {
        ILocationInfo CreateForImage(Platform platform, IFileSystem fileSystem, string friendlyName, List<string> paths,
            string imagePath, IDecryptionContext decryptionContext, string caseSourcePath, string credentialStorePath,
            bool isCredentialStoreLocatedInsideTheImage);

        IIosBackupLocationInfo CreateForIosBackupImage(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths);

        IIosBackupLocationInfo CreateForIosBackupImage(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths,
            string keychainPath, bool isKeychainLocatedInsideTheImage);

        IIosBackupLocationInfo CreateForIosBackupImage(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths,
            IKeychainLocationInfo keychainLocationInfo, IIosBackupLocationInfo keychainLocationInfoProxy);

        IAndroidBackupLocationInfo CreateForAndroidBackupImage(IFileSystem fileSystem, string friendlyName, string imagePath, List<string> paths,
            IKeystoreLocationInfo keystoreLocationInfo, IAndroidBackupLocationInfo keystoreLocationInfoProxy);

        ILocationInfo CreateVolumeLocationInfo(IDiskModel diskModel, IPhysicalDrive physicalDrive, ILogicalVolumeInfo logicalVolume,
            int volumeNumber, Platform platform);
    }
}
