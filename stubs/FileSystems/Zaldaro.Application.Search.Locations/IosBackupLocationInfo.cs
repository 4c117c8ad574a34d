// Stand-in for Zaldaro.Application.Search.Locations.IosBackupLocationInfo, from an assembly that cannot be had here.
// A location over an iOS backup, with where its keychain is.
using DiscUtils;
using Newtonsoft.Json;

namespace Zaldaro.Application.Search.Locations
{
    public class IosBackupLocationInfo : LocationInfo, IIosBackupLocationInfo
    {
        public IosBackupLocationInfo()
        {
        }

        public IosBackupLocationInfo(ILocationInfo other)
            : base(other)
        {
            if (other is IKeychainLocationInfo keychain)
            {
                KeychainPath = keychain.KeychainPath;
                IsKeychainLocatedInsideTheImage = keychain.IsKeychainLocatedInsideTheImage;
            }

            if (other is IIosBackupLocationInfo ios)
            {
                KeychainLocationInfoProxy = ios.KeychainLocationInfoProxy;
            }
        }

        public string KeychainPath { get; set; }

        public bool IsKeychainLocatedInsideTheImage { get; set; }

        [JsonConverter(typeof(ConcreteTypeJsonConverter<IosBackupLocationInfo>))]
        public IIosBackupLocationInfo KeychainLocationInfoProxy { get; set; }

        [JsonIgnore]
        public IFileSystem FileSystemForReadingKeychain => KeychainLocationInfoProxy?.FileSystem ?? FileSystem;

        public override ILocationInfo Clone()
        {
            return new IosBackupLocationInfo(this);
        }
    }
}
