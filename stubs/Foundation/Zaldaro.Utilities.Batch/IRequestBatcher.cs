// Stand-in for Zaldaro.Utilities.Batch.IRequestBatcher, from an assembly that cannot be had here.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Utilities.Batch
{
    /// <summary>Collects requests and hands them to a reducer in batches.</summary>
    public interface IRequestBatcher<TRequest, TResult> : IDisposable
    {
        /// <summary>
        /// Queues the request; the task completes with the reducer's result once the batch that
        /// holds the request has been reduced (or fails with the reducer's exception).
        /// </summary>
        Task<TResult> AddRequest(TRequest request, CancellationToken cancellationToken);
    }
}
