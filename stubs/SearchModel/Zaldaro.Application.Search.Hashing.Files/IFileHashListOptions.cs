// Stand-in for Zaldaro.Application.Search.Hashing.Files.IFileHashListOptions, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.Hashing.Files
{
    public interface IFileHashListOptions { }
}
