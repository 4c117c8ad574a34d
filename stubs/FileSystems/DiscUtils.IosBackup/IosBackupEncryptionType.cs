// Stand-in for DiscUtils.IosBackup.IosBackupEncryptionType, from an assembly that cannot be had here.
// The encryption of an iTunes (iOS) backup, as a single value.
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Items;

namespace DiscUtils.IosBackup
{
    public sealed class IosBackupEncryptionType : IEncryptionTypeInfo
    {
        private IosBackupEncryptionType()
        {
        }

        public static IosBackupEncryptionType Instance { get; } = new IosBackupEncryptionType();

        public string FriendlyName => "iOS backup encryption";

        public EncryptionItemUsageStyle SupportedUsage => EncryptionItemUsageStyle.File;

        public override string ToString() => FriendlyName;
    }
}
