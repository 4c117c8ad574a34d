// Stand-in for Zaldaro.Utilities.Threading.AggregateTaskFinalizer, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Utilities.Threading
{
    public class AggregateTaskFinalizer : IAggregateTaskFinalizer
    {
        private readonly object _sync = new object();
        private readonly List<Task> _tasks = new List<Task>();

        public Task RegisterTasks(IEnumerable<Task> tasks, CancellationToken cancellationToken)
        {
            if (tasks == null)
            {
                throw new ArgumentNullException(nameof(tasks));
            }

            if (cancellationToken.IsCancellationRequested)
            {
                var canceled = new TaskCompletionSource<bool>();
                canceled.SetCanceled();
                return canceled.Task;
            }

            lock (_sync)
            {
                _tasks.RemoveAll(t => t.IsCompleted);
                _tasks.AddRange(tasks.Where(t => t != null));
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Waits for every recorded task; their failures are not rethrown here (their owners see
        /// them). The token cancels the wait, not the tasks.
        /// </summary>
        public async Task Finalize(CancellationToken cancellationToken)
        {
            Task[] tasks;
            lock (_sync)
            {
                tasks = _tasks.ToArray();
            }

            var all = Task.WhenAll(tasks);
            var canceled = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(() => canceled.TrySetCanceled()))
            {
                var finished = await Task.WhenAny(all, canceled.Task).ConfigureAwait(false);
                if (finished != all)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }

            lock (_sync)
            {
                _tasks.RemoveAll(t => t.IsCompleted);
            }
        }
    }
}
