// Stand-in for Zaldaro.Application.Search.Locations.IKeystoreLocationInfo, from an assembly that cannot be had here.
// Where the keystore of an Android backup is: a path, inside the image or on this machine.
namespace Zaldaro.Application.Search.Locations
{
    public interface IKeystoreLocationInfo
    {
        string KeystorePath { get; set; }

        bool IsKeystoreFileLocatedInsideTheImage { get; set; }
    }
}
