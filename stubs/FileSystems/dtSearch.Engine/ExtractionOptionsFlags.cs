// Stand-in for dtSearch.Engine.ExtractionOptionsFlags, from an assembly that cannot be had here.
using System;

namespace dtSearch.Engine
{
    public enum ExtractionOptionsFlags { }
}
