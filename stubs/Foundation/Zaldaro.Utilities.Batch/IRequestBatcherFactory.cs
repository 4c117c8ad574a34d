// Stand-in for Zaldaro.Utilities.Batch.IRequestBatcherFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.ApplicationSettings.Api.Settings;

namespace Zaldaro.Utilities.Batch
{
    public interface IRequestBatcherFactory
    {
        /// <summary>
        /// A batcher that reduces its waiting requests when batchThreshold of them are waiting or
        /// batchDelay after the first of a batch arrived, whichever comes first.
        /// </summary>
        IRequestBatcher<TRequest, TResult> Create<TRequest, TResult>(TimeSpan batchDelay, int batchThreshold, BatchReduction<TRequest, TResult> reduction);
    }
}
