using System.Collections.Generic;
using Zaldaro.Io.Encryption.Api.Attacks;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Engine.Common.Decryption
{
    /// <summary>
    /// Extension methods for <see cref="IDecryptionContext"/>s.
    /// </summary>
    public static class DecryptionContextExtensions
    {
        /// <summary>
        /// Get the passwords from an <see cref="IDecryptionContext"/>, regardless of the attack configured.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static IReadOnlyCollection<string> GetPasswords(this IDecryptionContext context)
        {
            // A null context, or an attack that is neither kind, yields an empty collection, never
            // null.
            if (context == null) return new string[0];

            switch (context.Attack)
            {
                // The list attack must be tested first in case a list attack also implements the
                // single-password interface.
                case IPasswordListAttack attack:
                    return attack.Passwords;
                case IPasswordAttack attack:
                    return new[] { attack.Password };
                default:
                    return new string[0];
            }
        }
    }
}
