// Stand-in for Zaldaro.Volatility.Models.MemoryProfile, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Volatility.Models
{
    public class MemoryProfile { }
}
