/*
 * Declares an asynchronous write of categorized attributes for one source. The write can run
 * inside a database transaction passed as an IOptional and can be cancelled by token. The returned
 * Task carries no value, so completion is its only result.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Monads;

using ICategorizedSourceAttributeType = Zaldaro.Model.Case.ICategorizedSourceAttributeType;

#pragma warning disable 1591

namespace Zaldaro.Engine.Common.Search.Sources {
    public interface ISourceAttributeWriter {
        Task WriteSourceAttributes(
            ISource source, IEnumerable<ICategorizedSourceAttributeType> sourceAttributes, IOptional<System.Data.IDbTransaction> transaction, CancellationToken cancellationToken);
    }
}
