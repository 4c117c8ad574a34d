// Stand-in for Zaldaro.Logging.LogLevel, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Logging
{
    public enum LogLevel { }
}
