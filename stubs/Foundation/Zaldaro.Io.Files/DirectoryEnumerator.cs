// Stand-in for Zaldaro.Io.Files.DirectoryEnumerator, from an assembly that cannot be had here.
// Enumerates the files of a folder of this machine (System.IO.Directory).
using System;
using System.Collections.Generic;
using System.IO;

namespace Zaldaro.Io.Files
{
    public class DirectoryEnumerator : IDirectoryEnumerator
    {
        public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateFiles(path, searchPattern, searchOption);
        }
    }
}
