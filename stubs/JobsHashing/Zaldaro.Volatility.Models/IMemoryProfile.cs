// Stand-in for Zaldaro.Volatility.Models.IMemoryProfile, from an assembly that cannot be had here.
// A memory-analysis profile: its name, the KDBG address and the raw settings it was read from.
using System.Collections.Generic;

namespace Zaldaro.Volatility.Models
{
    public interface IMemoryProfile
    {
        string Name { get; }

        string KdbgAddress { get; }

        IReadOnlyDictionary<string, IReadOnlyList<string>> RawValues { get; }
    }
}
