// Stand-in for Zaldaro.Io.Encryption.Api.DecryptionException, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Io.Encryption.Api
{
    /// <summary>
    /// A decryption failed; carries the context of the attack that failed, when there is one.
    /// </summary>
    public class DecryptionException : Exception
    {
        public DecryptionException(IDecryptionContext decryptionContext, string message, Exception innerException)
            : base(string.IsNullOrEmpty(message) ? innerException?.Message ?? "Decryption failed." : message, innerException)
        {
            DecryptionContext = decryptionContext;
        }

        public IDecryptionContext DecryptionContext { get; }
    }
}
