// Stand-in for Zaldaro.Io.Encryption.Api.Decryption.DecryptionContext, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api.Attacks;

namespace Zaldaro.Io.Encryption.Api.Decryption
{
    /// <summary>
    /// A plain decryption context: an encryption type and an attack.
    /// </summary>
    public class DecryptionContext : IDecryptionContext
    {
        public DecryptionContext(IEncryptionTypeInfo encryptionType, IAttack attack)
        {
            EncryptionType = encryptionType ?? throw new ArgumentNullException(nameof(encryptionType));
            Attack = attack;
        }

        public IEncryptionTypeInfo EncryptionType { get; }

        public IAttack Attack { get; }

        public override string ToString() => $"{GetType().Name} ({EncryptionType.FriendlyName})";
    }
}
