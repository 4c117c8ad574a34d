// Stand-in for DiscUtils.Logging.Logger, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Logging
{
    public class Logger { }
}
