// Stand-in for Zaldaro.Io.Encryption.Api.Attacks.IPasswordAttack, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Attacks
{
    /// <summary>
    /// An attack with one known password.
    /// </summary>
    public interface IPasswordAttack : IAttack
    {
        string Password { get; }
    }
}
