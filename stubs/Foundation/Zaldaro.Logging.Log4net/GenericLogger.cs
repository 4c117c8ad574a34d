// Stand-in for Zaldaro.Logging.Log4net.GenericLogger, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Logging.Log4net
{
    public class GenericLogger { }
}
