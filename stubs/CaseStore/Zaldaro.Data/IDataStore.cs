// Stand-in for Zaldaro.Data.IDataStore, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Data
{
    public interface IDataStore { }
}
