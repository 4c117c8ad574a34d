// Stand-in for Zaldaro.Io.Files.IDirectoryEnumerator, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;

namespace Zaldaro.Io.Files
{
    public interface IDirectoryEnumerator
    {
        IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption);
    }
}
