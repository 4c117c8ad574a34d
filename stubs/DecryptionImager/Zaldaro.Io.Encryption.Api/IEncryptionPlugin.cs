// Stand-in for Zaldaro.Io.Encryption.Api.IEncryptionPlugin, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Io.Encryption.Api
{
    /// <summary>
    /// A plugin that decrypts items of one encryption type.
    /// </summary>
    public interface IEncryptionPlugin
    {
        IEncryptionTypeInfo SupportedEncryptionType { get; }

        IDecrypter CreateDecrypter(IDecryptionContext decryptionContext, IDecryptionSettings decryptionSettings);
    }
}
