/*
 * Resolves the target of a path's reparse point through a kernel32 call.
 */
using Zaldaro.Logging;
using Zaldaro.Pinvokes.SafeNative;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class SymLinkParser : ISymLinkParser
    {
        public string ParseSymkLink(string path)
        {
            return kernel32.GetReparsePointTarget(path);
        }
    }
}
