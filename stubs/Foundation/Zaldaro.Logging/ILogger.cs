// Stand-in for Zaldaro.Logging.ILogger, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Logging
{
    public interface ILogger { }
}
