// Stand-in for Zaldaro.FileHashing.IHashDbHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.FileHashing
{
    public interface IHashDbHelper { }
}
