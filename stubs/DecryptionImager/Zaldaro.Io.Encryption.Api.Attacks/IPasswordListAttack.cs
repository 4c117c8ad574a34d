// Stand-in for Zaldaro.Io.Encryption.Api.Attacks.IPasswordListAttack, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Attacks
{
    public interface IPasswordListAttack { }
}
