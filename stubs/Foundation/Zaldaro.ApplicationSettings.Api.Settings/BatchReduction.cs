// Stand-in for Zaldaro.ApplicationSettings.Api.Settings.BatchReduction, from an assembly that cannot be had here.
// The reducer a request batcher hands each batch of requests to.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.ApplicationSettings.Api.Settings
{
    public delegate Task<TResult> BatchReduction<TRequest, TResult>(IEnumerable<TRequest> requests, CancellationToken cancellationToken);
}
