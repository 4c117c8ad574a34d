// Stand-in for Zaldaro.Logging.Logger, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Logging
{
    public static class Logger { }
}
