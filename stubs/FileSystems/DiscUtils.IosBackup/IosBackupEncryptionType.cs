// Stand-in for DiscUtils.IosBackup.IosBackupEncryptionType, from an assembly that cannot be had here.
// The encryption of an iTunes (iOS) backup, as a single value.
namespace DiscUtils.IosBackup
{
    public sealed class IosBackupEncryptionType
    {
        private IosBackupEncryptionType()
        {
        }

        public static IosBackupEncryptionType Instance { get; } = new IosBackupEncryptionType();

        public string FriendlyName => "iOS backup encryption";

        public override string ToString() => FriendlyName;
    }
}
