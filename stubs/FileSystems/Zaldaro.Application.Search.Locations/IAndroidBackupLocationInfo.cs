// Stand-in for Zaldaro.Application.Search.Locations.IAndroidBackupLocationInfo, from an assembly that cannot be had here.
using DiscUtils;

namespace Zaldaro.Application.Search.Locations
{
    public interface IAndroidBackupLocationInfo : ILocationInfo, IKeystoreLocationInfo
    {
        /// <summary>The location whose file system holds the keystore, when the keystore is in another image.</summary>
        IAndroidBackupLocationInfo KeystoreLocationInfoProxy { get; set; }

        /// <summary>The file system the keystore path is read from (the proxy's, else this location's).</summary>
        IFileSystem FileSystemForReadingKeystoreFile { get; }
    }
}
