// Stand-in for Zaldaro.Io.Encryption.Api.Attacks.IPasswordListAttack, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Io.Encryption.Api.Attacks
{
    /// <summary>
    /// An attack that tries each password of a list.
    /// </summary>
    public interface IPasswordListAttack : IAttack
    {
        IReadOnlyCollection<string> Passwords { get; }
    }
}
