// Stand-in for dtSearch.Engine.OutputFormat, from an assembly that cannot be had here.
using System;

namespace dtSearch.Engine
{
    public enum OutputFormat { }
}
