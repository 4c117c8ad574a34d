/*
 * Declares a factory that builds one IOnHitFoundActionsController from a sequence of per-hit
 * actions and a CancellationToken.
 */
using Zaldaro.Engine.Common.Search.Artifacts.Deduping;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using System.Collections.Generic;
using System.Threading;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions
{
	public interface ICaseArtifactWriterOnHitFoundActionsControllerFactory
	{
	    IOnHitFoundActionsController Create(IEnumerable<IOnArtifactHitFoundAction> actions, CancellationToken cancellationToken);
	}
}
