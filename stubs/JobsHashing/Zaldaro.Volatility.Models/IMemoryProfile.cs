// Stand-in for Zaldaro.Volatility.Models.IMemoryProfile, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Volatility.Models
{
    public interface IMemoryProfile { }
}
