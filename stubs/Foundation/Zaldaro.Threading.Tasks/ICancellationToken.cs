// Stand-in for Zaldaro.Threading.Tasks.ICancellationToken, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Threading.Tasks
{
    public interface ICancellationToken { }
}
