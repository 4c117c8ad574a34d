// Stand-in for Zaldaro.Threading.Tasks.ICancellationTokenSource, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Threading.Tasks
{
    public interface ICancellationTokenSource
    {
        /// <summary>Requests cancellation of the source's token.</summary>
        void Cancel();
    }
}
