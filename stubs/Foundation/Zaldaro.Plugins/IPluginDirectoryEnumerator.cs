// Stand-in for Zaldaro.Plugins.IPluginDirectoryEnumerator, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Plugins
{
    public interface IPluginDirectoryEnumerator { }
}
