// Stand-in for Zaldaro.Io.Files.IDirectoryEnumerator, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Files
{
    public interface IDirectoryEnumerator { }
}
