/*
 * Creates hit-found action controllers. Every controller made by this factory shares one fragment
 * converter, built once from the injected fragment factory. Each controller gets its own task
 * finalizer, along with the caller's actions and cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments;
using Zaldaro.Utilities.Threading;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions
{
    public sealed class CaseArtifactWriterOnHitFoundActionsControllerFactory : ICaseArtifactWriterOnHitFoundActionsControllerFactory
    {
        private readonly IFragmentToCategorizedFragmentConverter _fragmentConverter;

        public CaseArtifactWriterOnHitFoundActionsControllerFactory(IShimCategorizedHitFragmentFactory categorizedHitFragmentFactory)
        {
            Contract.RequireNotNull(categorizedHitFragmentFactory, nameof(categorizedHitFragmentFactory));
            _fragmentConverter = new FragmentToCategorizedFragmentConverter(categorizedHitFragmentFactory);
        }

        public IOnHitFoundActionsController Create(IEnumerable<IOnArtifactHitFoundAction> actions, CancellationToken cancellationToken)
        {
            Contract.RequireNotNull(actions, nameof(actions));
            // A fresh finalizer for each controller keeps the tasks registered by one controller
            // apart from those of any other.
            var aggregateTaskFinalizer = new AggregateTaskFinalizer();

            return new OnHitFoundActionsController(_fragmentConverter, aggregateTaskFinalizer, actions, cancellationToken);
        }
    }
}
