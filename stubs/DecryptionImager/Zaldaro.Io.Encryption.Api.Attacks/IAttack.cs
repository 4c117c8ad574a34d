// Stand-in for Zaldaro.Io.Encryption.Api.Attacks.IAttack, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Attacks
{
    /// <summary>
    /// One way of finding the key of an encrypted item.
    /// </summary>
    public interface IAttack
    {
        string FriendlyAttackTypeName { get; }
    }
}
