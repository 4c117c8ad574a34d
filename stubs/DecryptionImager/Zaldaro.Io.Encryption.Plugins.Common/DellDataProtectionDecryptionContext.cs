// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.DellDataProtectionDecryptionContext, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Attacks;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// The decryption context of a file-based-encryption source: an attack plus the path of the
    /// recovery key file.
    /// </summary>
    public class DellDataProtectionDecryptionContext : DecryptionContext
    {
        public DellDataProtectionDecryptionContext(IEncryptionTypeInfo encryptionType, IAttack attack, string recoveryKeyPath)
            : base(encryptionType, attack)
        {
            RecoveryKeyPath = recoveryKeyPath;
        }

        public string RecoveryKeyPath { get; }
    }
}
