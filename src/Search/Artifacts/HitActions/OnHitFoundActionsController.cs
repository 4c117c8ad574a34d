/*
 * Sends each published hit to a fixed set of actions. The hit's fragments are converted once into
 * categorized fragments, every action gets the same array, and the tasks the actions return are
 * registered with the aggregate finalizer. The task returned for a hit completes when all action
 * tasks and the finalizer's registration task have completed. Dispose waits up to 30 seconds for
 * finalization, unless the constructor's token is already cancelled, and then disposes every
 * action. The finalizer method does no cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments;
using Zaldaro.Manager;
using Zaldaro.Utilities.Threading;
using System.Threading.Tasks;
using System.Threading;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions
{
    internal sealed class OnHitFoundActionsController : IOnHitFoundActionsController
    {
        private readonly IFragmentToCategorizedFragmentConverter _fragmentToCategorizedFragmentConverter;
        private readonly IAggregateTaskFinalizer _aggregateTaskFinalizer;
        private readonly CancellationToken _cancellationToken;

        private readonly IReadOnlyCollection<IOnArtifactHitFoundAction> _actions;

        public OnHitFoundActionsController(
            IFragmentToCategorizedFragmentConverter fragmentToCategorizedFragmentConverter,
            IAggregateTaskFinalizer aggregateTaskFinalizer,
            IEnumerable<IOnArtifactHitFoundAction> actions,
            CancellationToken cancellationToken)
        {
            Contract.RequireNotNull(fragmentToCategorizedFragmentConverter, nameof(fragmentToCategorizedFragmentConverter));
            Contract.RequireNotNull(aggregateTaskFinalizer, nameof(aggregateTaskFinalizer));
            Contract.RequireNotNull(actions, nameof(actions));

            _fragmentToCategorizedFragmentConverter = fragmentToCategorizedFragmentConverter;
            _aggregateTaskFinalizer = aggregateTaskFinalizer;
            _cancellationToken = cancellationToken;
            // ToList copies the sequence once, so later changes to the caller's enumerable do not
            // change which actions run.
            _actions = actions.ToList();
        }

        ~OnHitFoundActionsController()
        {
            // Passes false, which returns at once, so actions are never disposed or waited on from
            // the finalizer thread.
            Dispose(false);
        }

        public Task FinalizeAsync(CancellationToken cancellationToken)
        {
            return _aggregateTaskFinalizer.Finalize(cancellationToken);
        }

        public Task PublishHitFound(
            IArtifactMetadata artifact,
            IFoundHit foundHit,
            IScannedHit scannedHit,
            IArtifactDefinitionVersion scannedArtifactDefinitionVersion,
            IScanArtifactHit storedHit)
        {
            return HandleOnHitFoundAsync(
                artifact,
                foundHit,
                scannedHit,
                scannedArtifactDefinitionVersion,
                storedHit);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal Task HandleOnHitFoundAsync(
            IArtifactMetadata artifact,
            IFoundHit foundHit,
            IScannedHit scannedHit,
            IArtifactDefinitionVersion scannedArtifactDefinitionVersion,
            IScanArtifactHit storedHit)
        {
            var artifactSchema = artifact.Schema;
            var hitId = storedHit.HitId;
            // ToArray runs the lazy conversion once. Otherwise each action enumerating the
            // fragments would repeat the conversion.
            var convertedFragments = _fragmentToCategorizedFragmentConverter
                .Convert(artifactSchema.Fragments, scannedArtifactDefinitionVersion, hitId, foundHit, scannedHit)
                .ToArray();

            // ToList starts every action call immediately. Each action receives the controller's
            // token, not a per-hit token.
            var tasks = _actions
                .Select(a => a.OnHitAsync(artifact, storedHit, convertedFragments, _cancellationToken))
                .ToList();

            // Registration uses CancellationToken.None, so it is not cancelled along with the
            // controller's token.
            var finalizeTask = _aggregateTaskFinalizer.RegisterTasks(tasks, CancellationToken.None);
            // The combined task faults if any action task or the registration task faults.
            return Task.WhenAll(tasks.Append(finalizeTask));
        }

        private void Dispose(bool dispose)
        {
            if (!dispose)
            {
                return;
            }

            // clean up managed resources
            if (!_cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // give the finalize some time to work.
                    FinalizeAsync(_cancellationToken).Wait(TimeSpan.FromSeconds(30));
                }
                catch (OperationCanceledException)
                {
                    // do nothing, because we can't do anything about it and this throw a lot when we abort/cancel operations.
                }
                catch (AggregateException)
                {
                    // Wait wraps cancellations and action failures; the actions must still be disposed below.
                }
            }

            foreach (var action in _actions)
            {
                action.Dispose();
            }
        }
    }
}
