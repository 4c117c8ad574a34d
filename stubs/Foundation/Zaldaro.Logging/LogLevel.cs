// Stand-in for Zaldaro.Logging.LogLevel, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Logging
{
    /// <summary>How much the search logs: nothing, errors only, or the standard amount.</summary>
    public enum LogLevel
    {
        Off = 0,
        Error = 1,
        Standard = 2
    }
}
