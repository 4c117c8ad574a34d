// Stand-in for Zaldaro.Threading.Tasks.ICancellationToken, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Threading.Tasks
{
    /// <summary>A cancellation token behind an interface.</summary>
    public interface ICancellationToken
    {
        bool IsCancellationRequested { get; }

        /// <summary>Throws OperationCanceledException when cancellation was requested.</summary>
        void ThrowIfCancellationRequested();
    }
}
