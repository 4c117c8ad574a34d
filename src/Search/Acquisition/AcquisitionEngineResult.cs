/*
 * Holds the outcome of one acquisition run: the search definitions created from acquired images
 * and the acquire definitions that failed. The constructor copies both sequences into arrays, so
 * the result does not change if the caller's collections do.
 */
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
    public sealed class AcquisitionEngineResult
    {
        public AcquisitionEngineResult(IEnumerable<ISearchDefinition> newSearchDefinitions,
            IEnumerable<IAcquireImagingSearchDefinition> failedAcquireDefinitions)
        {
            NewSearchDefinitions = newSearchDefinitions.ToArray();
            FailedAcquireDefinitions = failedAcquireDefinitions.ToArray();
        }

        public IReadOnlyCollection<ISearchDefinition> NewSearchDefinitions { get; }
        public IReadOnlyCollection<IAcquireImagingSearchDefinition> FailedAcquireDefinitions { get; }
    }
}
