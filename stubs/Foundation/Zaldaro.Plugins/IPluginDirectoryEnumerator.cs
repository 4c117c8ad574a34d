// Stand-in for Zaldaro.Plugins.IPluginDirectoryEnumerator, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;

namespace Zaldaro.Plugins
{
    /// <summary>Lists plugin files (src's PluginDirectoryEnumerator gives them as absolute paths).</summary>
    public interface IPluginDirectoryEnumerator
    {
        IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption);
    }
}
