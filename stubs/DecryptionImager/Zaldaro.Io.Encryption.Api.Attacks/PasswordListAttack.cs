// Stand-in for Zaldaro.Io.Encryption.Api.Attacks.PasswordListAttack, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Io.Encryption.Api.Attacks
{
    /// <summary>
    /// Tries each password of a list, in order.
    /// </summary>
    public class PasswordListAttack : IPasswordListAttack
    {
        public PasswordListAttack(IEnumerable<string> passwords)
        {
            Passwords = (passwords ?? throw new ArgumentNullException(nameof(passwords))).ToList();
        }

        public IReadOnlyCollection<string> Passwords { get; }

        public string FriendlyAttackTypeName => "Password list";
    }
}
