/*
 * A hit-found action that does nothing for each hit and has nothing to release on disposal. It
 * fits wherever an IOnArtifactHitFoundAction is required but no work should happen.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions
{
    public sealed class NullOnArtifactHitFoundAction : IOnArtifactHitFoundAction
    {
        /// <summary>
        /// Does nothing and returns a completed task.
        /// </summary>
        public Task OnHitAsync(IArtifactMetadata artifact, IScanArtifactHit storedHit, IEnumerable<ICategorizedHitFragment> hitFragments, CancellationToken cancellationToken)
        {
            // Task.FromResult(0) is already completed, so a caller awaiting it continues without
            // waiting.
            return Task.FromResult(0);
        }

        public void Dispose()
        {
            // Intentionally left empty.
        }
    }
}
