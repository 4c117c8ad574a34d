// Stand-in for Zaldaro.Io.Encryption.Api.Attacks.PasswordAttack, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Attacks
{
    /// <summary>
    /// Tries one given password.
    /// </summary>
    public class PasswordAttack : IPasswordAttack
    {
        public PasswordAttack(string password)
        {
            Password = password ?? throw new ArgumentNullException(nameof(password));
        }

        public string Password { get; }

        public string FriendlyAttackTypeName => "Password";
    }
}
