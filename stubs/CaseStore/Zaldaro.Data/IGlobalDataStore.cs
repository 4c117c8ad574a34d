// Stand-in for Zaldaro.Data.IGlobalDataStore, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Data
{
    public interface IGlobalDataStore { }
}
