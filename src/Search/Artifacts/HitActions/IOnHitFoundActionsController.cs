/*
 * Declares a disposable controller with two asynchronous steps: PublishHitFound, which takes
 * artifact metadata, the found and scanned forms of a hit, the artifact definition version and the
 * stored hit, and FinalizeAsync, which accepts a cancellation token.
 */
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Manager;
using Zaldaro.Artifacts.Api.Metadata;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions
{
	public interface IOnHitFoundActionsController : IDisposable
	{
		Task PublishHitFound(
			IArtifactMetadata artifact,
			IFoundHit foundHit,
			IScannedHit scannedHit,
			IArtifactDefinitionVersion scannedArtifactDefinitionVersion,
			IScanArtifactHit storedHit);

		Task FinalizeAsync(CancellationToken cancellationToken);
	}
}
