using System;
using System.Collections.Generic;
using Zaldaro.Common.Interfaces;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Decryption
{
    /// <summary>
    /// <see cref="ISourceDecryptionResult"/> implementation that takes a summary and
    /// a function that lazily produces its search definitions.
    /// </summary>
    internal sealed class SimpleSourceDecryptionResult : ISourceDecryptionResult
    {
        /// <summary>
        /// Lazy runs the producer at most once, on the first read, and caches the result or the
        /// exception, thread-safely by default.
        /// </summary>
        private readonly Lazy<IReadOnlyCollection<ISearchDefinition>> _produceSearchDefs;

        internal SimpleSourceDecryptionResult(
            IDecryptedImageSummary summary,
            Func<IReadOnlyCollection<ISearchDefinition>> searchDefinitions)
        {
            Contract.RequireNotNull(summary, nameof(summary));
            Contract.RequireNotNull(searchDefinitions, nameof(searchDefinitions));
            Summary = summary;
            _produceSearchDefs = new Lazy<IReadOnlyCollection<ISearchDefinition>>(searchDefinitions);
        }

        /// <summary>
        /// <see cref="ISourceDecryptionResult.Summary"/>
        /// </summary>
        public IDecryptedImageSummary Summary { get; }

        /// <summary>
        /// <see cref="ISourceDecryptionResult.SearchDefinitions"/>
        /// </summary>
        public IReadOnlyCollection<ISearchDefinition> SearchDefinitions => _produceSearchDefs.Value;
    }
}
