// Stand-in for Zaldaro.Io.Encryption.Api.Statistics.IAttackResults, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Io.Encryption.Api.Statistics
{
    /// <summary>
    /// The outcome of a decryption: the decrypted file (empty when none was made), the item's
    /// name, how long it took and the passwords that were found or used.
    /// </summary>
    public interface IAttackResults
    {
        string UnprotectedFile { get; }

        string Name { get; }

        TimeSpan AttackTime { get; }

        IReadOnlyCollection<string> SupplementaryPasswords { get; }
    }
}
