// Stand-in for Zaldaro.Io.FileBasedEncryption.Api.IFbeEncryptionPlugin, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Io.FileBasedEncryption.Api
{
    /// <summary>
    /// A plugin that decrypts the encrypted files of a file system (file-based encryption).
    /// </summary>
    public interface IFbeEncryptionPlugin
    {
        IEncryptionTypeInfo SupportedEncryptionType { get; }

        IDecrypter CreateDecrypter(IDecryptionContext decryptionContext, IDecryptionSettings decryptionSettings);
    }
}
