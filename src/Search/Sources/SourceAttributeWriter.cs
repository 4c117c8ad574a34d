/*
 * Adds each categorized attribute to a source, one at a time, through the source manager. The
 * method returns an already completed task, so all the work runs on the caller's thread.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public sealed class SourceAttributeWriter : ISourceAttributeWriter
    {
        private readonly ISourceManager _sourceManager;

        public SourceAttributeWriter(ISourceManager sourceManager)
        {
            Contract.RequireNotNull(sourceManager, nameof(sourceManager));

            _sourceManager = sourceManager;
        }

        public Task WriteSourceAttributes(
            ISource source,
            IEnumerable<ICategorizedSourceAttributeType> sourceAttributes,
            IOptional<IDbTransaction> transaction,
            CancellationToken cancellationToken)
        {
            Contract.RequireNotNull(source, nameof(source));
            Contract.RequireNotNull(sourceAttributes, nameof(sourceAttributes));
            Contract.RequireNotNull(transaction, nameof(transaction));

            // Cancellation is checked before the loop and before each attribute. If it is
            // triggered partway, the attributes already added are not removed by this method.
            cancellationToken.ThrowIfCancellationRequested();

            foreach (var sourceAttribute in sourceAttributes)
            {
                cancellationToken.ThrowIfCancellationRequested();

                _sourceManager.AddSourceAttribute(
                                  source,
                                  sourceAttribute.Type,
                                  sourceAttribute.Value,
                                  sourceAttribute.Category);
            }

            // The task is already complete when returned, because every write above ran
            // synchronously.
            return Task.FromResult(0);
        }
    }
}
