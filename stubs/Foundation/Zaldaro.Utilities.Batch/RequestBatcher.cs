// Stand-in for Zaldaro.Utilities.Batch.RequestBatcher, from an assembly that cannot be had here.
// Collects requests; when batchThreshold are waiting, or batchDelay after the first of a batch,
// hands them together to the reducer and completes each request's task with the result.
// Dispose reduces what is still waiting and waits for running batches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.ApplicationSettings.Api.Settings;

namespace Zaldaro.Utilities.Batch
{
    public sealed class RequestBatcher<TRequest, TResult> : IRequestBatcher<TRequest, TResult>
    {
        private readonly object _sync = new object();
        private readonly TimeSpan _batchDelay;
        private readonly int _batchThreshold;
        private readonly BatchReduction<TRequest, TResult> _reduce;
        private readonly Timer _timer;
        private readonly List<Pending> _pending = new List<Pending>();
        private readonly HashSet<Task> _running = new HashSet<Task>();
        private bool _disposed;

        public RequestBatcher(TimeSpan batchDelay, int batchThreshold, BatchReduction<TRequest, TResult> reduction)
        {
            if (reduction == null)
            {
                throw new ArgumentNullException(nameof(reduction));
            }

            _batchDelay = batchDelay < TimeSpan.Zero ? TimeSpan.Zero : batchDelay;
            _batchThreshold = Math.Max(1, batchThreshold);
            _reduce = reduction;
            _timer = new Timer(_ => FlushPending(), null, Timeout.Infinite, Timeout.Infinite);
        }

        public Task<TResult> AddRequest(TRequest request, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                var canceled = new TaskCompletionSource<TResult>();
                canceled.SetCanceled();
                return canceled.Task;
            }

            var pending = new Pending(request);
            List<Pending> batch = null;
            lock (_sync)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(RequestBatcher<TRequest, TResult>));
                }

                _pending.Add(pending);
                if (_pending.Count >= _batchThreshold)
                {
                    batch = TakePending();
                }
                else if (_pending.Count == 1)
                {
                    _timer.Change(_batchDelay, Timeout.InfiniteTimeSpan);
                }
            }

            if (cancellationToken.CanBeCanceled)
            {
                // A request canceled before its batch runs is left out of the batch.
                cancellationToken.Register(() => pending.Completion.TrySetCanceled());
            }

            if (batch != null)
            {
                StartBatch(batch);
            }

            return pending.Completion.Task;
        }

        public void Dispose()
        {
            List<Pending> batch;
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
                batch = TakePending();
            }

            _timer.Dispose();
            if (batch.Count > 0)
            {
                StartBatch(batch);
            }

            Task[] running;
            lock (_sync)
            {
                running = _running.ToArray();
            }

            try
            {
                Task.WaitAll(running);
            }
            catch (AggregateException)
            {
                // The reducer's failures went to the requests' tasks.
            }
        }

        private void FlushPending()
        {
            List<Pending> batch;
            lock (_sync)
            {
                batch = TakePending();
            }

            if (batch.Count > 0)
            {
                StartBatch(batch);
            }
        }

        /// <summary>Takes the waiting requests and stops the timer; call under the lock.</summary>
        private List<Pending> TakePending()
        {
            var batch = new List<Pending>(_pending);
            _pending.Clear();
            if (!_disposed)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            return batch;
        }

        private void StartBatch(List<Pending> batch)
        {
            var task = Task.Run(() => RunBatchAsync(batch));
            lock (_sync)
            {
                _running.Add(task);
            }

            task.ContinueWith(t =>
            {
                lock (_sync)
                {
                    _running.Remove(t);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        private async Task RunBatchAsync(List<Pending> batch)
        {
            var live = batch.Where(p => !p.Completion.Task.IsCompleted).ToList();
            if (live.Count == 0)
            {
                return;
            }

            try
            {
                var result = await _reduce(live.Select(p => p.Request).ToList(), CancellationToken.None).ConfigureAwait(false);
                foreach (var pending in live)
                {
                    pending.Completion.TrySetResult(result);
                }
            }
            catch (OperationCanceledException)
            {
                foreach (var pending in live)
                {
                    pending.Completion.TrySetCanceled();
                }
            }
            catch (Exception e)
            {
                foreach (var pending in live)
                {
                    pending.Completion.TrySetException(e);
                }
            }
        }

        private sealed class Pending
        {
            public Pending(TRequest request)
            {
                Request = request;
                Completion = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            }

            public TRequest Request { get; }

            public TaskCompletionSource<TResult> Completion { get; }
        }
    }
}
