/*
 * Lists plugin files through an injected directory enumerator and maps each result to an absolute
 * path with Path.GetFullPath, resolving relative results against the current directory. The
 * mapping happens lazily as the sequence is read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaldaro.Io.Files;
using Zaldaro.Plugins;

namespace Zaldaro.Engine.Common.Plugins
{
    internal class PluginDirectoryEnumerator : IPluginDirectoryEnumerator
    {
        private readonly IDirectoryEnumerator _dirEnum;

        public PluginDirectoryEnumerator(IDirectoryEnumerator directoryEnumerator)
        {
            _dirEnum = directoryEnumerator;
        }

        public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return _dirEnum.EnumerateFiles(path, searchPattern, searchOption).Select(Path.GetFullPath);
        }
    }
}
