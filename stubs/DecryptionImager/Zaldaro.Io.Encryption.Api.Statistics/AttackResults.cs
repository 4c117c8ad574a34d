// Stand-in for Zaldaro.Io.Encryption.Api.Statistics.AttackResults, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Io.Encryption.Api.Statistics
{
    /// <summary>
    /// Plain attack results.
    /// </summary>
    public class AttackResults : IAttackResults
    {
        public AttackResults(string name, string unprotectedFile, TimeSpan attackTime, IEnumerable<string> supplementaryPasswords)
        {
            Name = name;
            UnprotectedFile = unprotectedFile ?? string.Empty;
            AttackTime = attackTime;
            SupplementaryPasswords = (supplementaryPasswords ?? Enumerable.Empty<string>()).ToList();
        }

        public string UnprotectedFile { get; }

        public string Name { get; }

        public TimeSpan AttackTime { get; }

        public IReadOnlyCollection<string> SupplementaryPasswords { get; }
    }
}
