// Stand-in for Zaldaro.Application.Search.Locations.IKeychainLocationInfo, from an assembly that cannot be had here.
// Where the keychain of an iOS backup is: a path, inside the image or on this machine.
namespace Zaldaro.Application.Search.Locations
{
    public interface IKeychainLocationInfo
    {
        string KeychainPath { get; set; }

        bool IsKeychainLocatedInsideTheImage { get; set; }
    }
}
