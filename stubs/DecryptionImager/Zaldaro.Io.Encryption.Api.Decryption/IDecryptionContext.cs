// Stand-in for Zaldaro.Io.Encryption.Api.Decryption.IDecryptionContext, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api.Attacks;

namespace Zaldaro.Io.Encryption.Api.Decryption
{
    /// <summary>
    /// What to decrypt (the encryption type) and how (the attack: a password or a list of them).
    /// </summary>
    public interface IDecryptionContext
    {
        IEncryptionTypeInfo EncryptionType { get; }

        IAttack Attack { get; }
    }
}
