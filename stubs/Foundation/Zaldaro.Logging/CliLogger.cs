// Stand-in for Zaldaro.Logging.CliLogger, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Logging
{
    public enum CliLogger { }
}
