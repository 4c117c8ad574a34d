// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.PasswordContainerEncryptionType, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Items;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// The encryption types of the password container: a whole device, volume or file, or the
    /// files of a file system (file-based).
    /// </summary>
    public sealed class PasswordContainerEncryptionType : IEncryptionTypeInfo
    {
        public static readonly PasswordContainerEncryptionType Instance = new PasswordContainerEncryptionType(
            "Password container", EncryptionItemUsageStyle.PhysicalDevice | EncryptionItemUsageStyle.LogicalVolume | EncryptionItemUsageStyle.File);

        public static readonly PasswordContainerEncryptionType FileBased = new PasswordContainerEncryptionType(
            "Password container (file-based)", EncryptionItemUsageStyle.File);

        private PasswordContainerEncryptionType(string friendlyName, EncryptionItemUsageStyle supportedUsage)
        {
            FriendlyName = friendlyName;
            SupportedUsage = supportedUsage;
        }

        public string FriendlyName { get; }

        public EncryptionItemUsageStyle SupportedUsage { get; }

        public override string ToString() => FriendlyName;
    }
}
