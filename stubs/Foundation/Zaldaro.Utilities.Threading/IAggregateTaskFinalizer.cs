// Stand-in for Zaldaro.Utilities.Threading.IAggregateTaskFinalizer, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Threading
{
    public interface IAggregateTaskFinalizer { }
}
