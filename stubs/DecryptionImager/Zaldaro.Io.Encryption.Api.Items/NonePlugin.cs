// Stand-in for Zaldaro.Io.Encryption.Api.Items.NonePlugin, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Io.Encryption.Api.Items
{
    /// <summary>
    /// The plugin for "no encryption": it has its own type and decrypts nothing.
    /// </summary>
    public class NonePlugin : IEncryptionPlugin
    {
        public IEncryptionTypeInfo SupportedEncryptionType => NoneEncryptionType.Instance;

        public IDecrypter CreateDecrypter(IDecryptionContext decryptionContext, IDecryptionSettings decryptionSettings)
        {
            throw new NotSupportedException("The None encryption type has nothing to decrypt.");
        }

        /// <summary>
        /// The encryption type of unencrypted items.
        /// </summary>
        public sealed class NoneEncryptionType : IEncryptionTypeInfo
        {
            public static readonly NoneEncryptionType Instance = new NoneEncryptionType();

            private NoneEncryptionType() { }

            public string FriendlyName => "None";

            public EncryptionItemUsageStyle SupportedUsage => EncryptionItemUsageStyle.None;

            public override string ToString() => FriendlyName;
        }
    }
}
