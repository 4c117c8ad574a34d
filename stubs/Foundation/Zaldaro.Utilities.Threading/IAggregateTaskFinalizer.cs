// Stand-in for Zaldaro.Utilities.Threading.IAggregateTaskFinalizer, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Utilities.Threading
{
    /// <summary>Keeps track of started tasks so that one call can wait for all of them.</summary>
    public interface IAggregateTaskFinalizer
    {
        /// <summary>Records the tasks; the returned task completes once they are recorded.</summary>
        Task RegisterTasks(IEnumerable<Task> tasks, CancellationToken cancellationToken);

        /// <summary>Completes when every recorded task has ended (canceled with the token).</summary>
        Task Finalize(CancellationToken cancellationToken);
    }
}
