// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.PasswordContainerFbePlugin, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Io.FileBasedEncryption.Api;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// File-based encryption: decrypts the password-container files under the target paths, with the
    /// recovery key file's passwords and the context's.
    /// </summary>
    public sealed class PasswordContainerFbePlugin : IFbeEncryptionPlugin
    {
        public IEncryptionTypeInfo SupportedEncryptionType => PasswordContainerEncryptionType.FileBased;

        public IDecrypter CreateDecrypter(IDecryptionContext decryptionContext, IDecryptionSettings decryptionSettings)
        {
            return new PasswordContainerFbeDecrypter(decryptionContext, decryptionSettings);
        }
    }
}
