// Stand-in for Zaldaro.Data.Hashing.IHashLookup, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Data.Hashing
{
    public interface IHashLookup { }
}
