// Stand-in for DiscUtils.Sources.SourceHashes, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Sources
{
    public class SourceHashes { }
}
