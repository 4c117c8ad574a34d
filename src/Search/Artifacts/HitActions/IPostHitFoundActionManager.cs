/*
 * Declares one operation that takes a mutable collection of hit-found action factories, which an
 * implementation can add to, along with a batcher factory, scan context, and temp and file
 * managers.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Manager;
using Zaldaro.Utilities.Batch;
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Features;
using Zaldaro.Io.Files;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions
{
	public interface IPostHitFoundActionManager
	{
		void AddThumbnailPostHitAction(ICollection<IOnArtifactHitFoundActionFactory> artifactHitFoundActionFactories, IRequestBatcherFactory requestBatcherFactory, IScanContext scanContext, ITempFileManager tempFileManager, IFileManager fileManager);
	}
}
