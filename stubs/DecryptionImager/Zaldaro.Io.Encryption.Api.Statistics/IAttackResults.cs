// Stand-in for Zaldaro.Io.Encryption.Api.Statistics.IAttackResults, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Statistics
{
    public interface IAttackResults { }
}
