// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.PasswordContainerPlugin, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// Decrypts a password container (a whole device, volume or file) with the context's passwords.
    /// </summary>
    public sealed class PasswordContainerPlugin : IEncryptionPlugin
    {
        public IEncryptionTypeInfo SupportedEncryptionType => PasswordContainerEncryptionType.Instance;

        public IDecrypter CreateDecrypter(IDecryptionContext decryptionContext, IDecryptionSettings decryptionSettings)
        {
            return new PasswordContainerDecrypter(decryptionContext, decryptionSettings);
        }
    }
}
