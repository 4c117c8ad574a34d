// Stand-in for Zaldaro.FileHashing.IHashFileManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.FileHashing
{
    public interface IHashFileManager { }
}
