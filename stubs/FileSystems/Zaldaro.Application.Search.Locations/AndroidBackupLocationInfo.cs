// Stand-in for Zaldaro.Application.Search.Locations.AndroidBackupLocationInfo, from an assembly that cannot be had here.
// A location over an Android backup, with where its keystore is.
using DiscUtils;
using Newtonsoft.Json;

namespace Zaldaro.Application.Search.Locations
{
    public class AndroidBackupLocationInfo : LocationInfo, IAndroidBackupLocationInfo
    {
        public AndroidBackupLocationInfo()
        {
        }

        public AndroidBackupLocationInfo(ILocationInfo other)
            : base(other)
        {
            if (other is IKeystoreLocationInfo keystore)
            {
                KeystorePath = keystore.KeystorePath;
                IsKeystoreFileLocatedInsideTheImage = keystore.IsKeystoreFileLocatedInsideTheImage;
            }

            if (other is IAndroidBackupLocationInfo android)
            {
                KeystoreLocationInfoProxy = android.KeystoreLocationInfoProxy;
            }
        }

        public string KeystorePath { get; set; }

        public bool IsKeystoreFileLocatedInsideTheImage { get; set; }

        [JsonConverter(typeof(ConcreteTypeJsonConverter<AndroidBackupLocationInfo>))]
        public IAndroidBackupLocationInfo KeystoreLocationInfoProxy { get; set; }

        [JsonIgnore]
        public IFileSystem FileSystemForReadingKeystoreFile => KeystoreLocationInfoProxy?.FileSystem ?? FileSystem;

        public override ILocationInfo Clone()
        {
            return new AndroidBackupLocationInfo(this);
        }
    }
}
