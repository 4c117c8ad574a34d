// Stand-in for Zaldaro.Utilities.Batch.RequestBatcherFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.ApplicationSettings.Api.Settings;

namespace Zaldaro.Utilities.Batch
{
    public class RequestBatcherFactory : IRequestBatcherFactory
    {
        public IRequestBatcher<TRequest, TResult> Create<TRequest, TResult>(TimeSpan batchDelay, int batchThreshold, BatchReduction<TRequest, TResult> reduction)
        {
            return new RequestBatcher<TRequest, TResult>(batchDelay, batchThreshold, reduction);
        }
    }
}
