// Stand-in for Zaldaro.Manager.ICaseQuerier, from an assembly that cannot be had here.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Manager
{
    /// <summary>Runs queries on an existing case through its managers, one at a time.</summary>
    public interface ICaseQuerier : IDisposable
    {
        /// <summary>Runs the query on a worker thread; a cancelled query completes with Completed false.</summary>
        Task<QueryResult<T>> TryQuery<T>(Func<IManagerProvider, CancellationToken, T> query, CancellationToken cancellationToken = default);
    }
}
