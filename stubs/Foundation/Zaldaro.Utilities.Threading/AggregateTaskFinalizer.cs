// Stand-in for Zaldaro.Utilities.Threading.AggregateTaskFinalizer, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Threading
{
    public class AggregateTaskFinalizer { }
}
