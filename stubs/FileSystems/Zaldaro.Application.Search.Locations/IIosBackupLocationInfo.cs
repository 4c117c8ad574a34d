// Stand-in for Zaldaro.Application.Search.Locations.IIosBackupLocationInfo, from an assembly that cannot be had here.
using DiscUtils;

namespace Zaldaro.Application.Search.Locations
{
    public interface IIosBackupLocationInfo : ILocationInfo, IKeychainLocationInfo
    {
        /// <summary>The location whose file system holds the keychain, when the keychain is in another image.</summary>
        IIosBackupLocationInfo KeychainLocationInfoProxy { get; set; }

        /// <summary>The file system the keychain path is read from (the proxy's, else this location's).</summary>
        IFileSystem FileSystemForReadingKeychain { get; }
    }
}
