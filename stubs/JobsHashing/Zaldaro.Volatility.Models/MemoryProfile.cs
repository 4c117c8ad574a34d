// Stand-in for Zaldaro.Volatility.Models.MemoryProfile, from an assembly that cannot be had here.
// A memory profile as plain data; two profiles are equal when their names and KDBG addresses are.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Volatility.Models
{
    public class MemoryProfile : IMemoryProfile, IEquatable<IMemoryProfile>
    {
        public MemoryProfile(string name, string kdbgAddress)
            : this(name, kdbgAddress, null)
        {
        }

        public MemoryProfile(string name, string kdbgAddress, IDictionary<string, IEnumerable<string>> rawValues)
        {
            Name = name;
            KdbgAddress = kdbgAddress;
            RawValues = (rawValues ?? new Dictionary<string, IEnumerable<string>>())
                .ToDictionary(kv => kv.Key, kv => (IReadOnlyList<string>)(kv.Value ?? Enumerable.Empty<string>()).ToList().AsReadOnly());
        }

        public string Name { get; }

        public string KdbgAddress { get; }

        public IReadOnlyDictionary<string, IReadOnlyList<string>> RawValues { get; }

        public bool Equals(IMemoryProfile other)
        {
            return other != null
                && string.Equals(Name, other.Name, StringComparison.Ordinal)
                && string.Equals(KdbgAddress ?? string.Empty, other.KdbgAddress ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IMemoryProfile);
        }

        public override int GetHashCode()
        {
            return StringComparer.Ordinal.GetHashCode(Name ?? string.Empty) ^
                   StringComparer.OrdinalIgnoreCase.GetHashCode(KdbgAddress ?? string.Empty);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(KdbgAddress) ? Name : Name + " (" + KdbgAddress + ")";
        }
    }
}
