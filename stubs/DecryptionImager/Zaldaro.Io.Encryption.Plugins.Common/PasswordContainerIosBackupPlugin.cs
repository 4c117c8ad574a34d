// Stand-in for an iOS-backup encryption plugin of Zaldaro.Io.Encryption.Plugins.Common, from an assembly that cannot be had here.
using System;
using DiscUtils.IosBackup;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// An encrypted iTunes backup: a backup folder whose files are password containers. Decrypts it into a
    /// plain copy of the folder with the context's passwords.
    /// </summary>
    public sealed class PasswordContainerIosBackupPlugin : IEncryptionPlugin
    {
        public IEncryptionTypeInfo SupportedEncryptionType => IosBackupEncryptionType.Instance;

        public IDecrypter CreateDecrypter(IDecryptionContext decryptionContext, IDecryptionSettings decryptionSettings)
        {
            return new PasswordContainerIosBackupDecrypter(decryptionContext, decryptionSettings);
        }
    }
}
