// Stand-in for dtSearch.Engine.ExtractionOptionsFlags, from an assembly that cannot be had here.
using System;

namespace dtSearch.Engine
{
    [Flags]
    public enum ExtractionOptionsFlags
    {
        None = 0,
        REALLY_EXTRACT_SUBDOCS = 0x0001,
    }
}
