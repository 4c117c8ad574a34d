/*
 * Declares a two-level factory chain for hit-found actions. The outer factory takes case-writing
 * helpers, attachment managers, batching settings and a logger, and returns an inner factory. The
 * inner factory takes a manager provider and a data store, and returns a disposable action. That
 * action's OnHitAsync accepts artifact metadata, a stored hit and its categorized fragments.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Manager;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions
{
	public interface IOnArtifactHitFoundAction : IDisposable
	{
		Task OnHitAsync(
		    IArtifactMetadata artifact,
			IScanArtifactHit storedHit,
			IEnumerable<ICategorizedHitFragment> hitFragments, 
		    CancellationToken cancellationToken);
	}

	public interface IOnArtifactHitFoundActionFactoryFactory
	{
	    /// <summary>
	    /// The TimeSpan delay and int count threshold are passed next to the request batcher
	    /// factory, which is the only batching dependency in this signature.
	    /// </summary>
	    IOnArtifactHitFoundActionFactory Create(
	        Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IArtifactVersionCacheFactory artifactVersionCacheFactory,
	        Zaldaro.Manager.Attachments.ICaseAttachmentManagerConfiguration caseAttachmentManagerConfig,
	        Zaldaro.Manager.Attachments.ICaseAttachmentManagerFactory caseAttachmentManagerFactory,
	        Zaldaro.Manager.Attachments.ICaseAttachmentContentManagerFactory caseAttachmentContentManagerFactory,
	        Zaldaro.Utilities.Batch.IRequestBatcherFactory requestBatcherFactory,
            TimeSpan writingBatchDelay,
	        int writingBatchInputCountThreshold,
	        Zaldaro.Logging.ILogger logger);
    }

    public interface IOnArtifactHitFoundActionFactory
    {
        IOnArtifactHitFoundAction Create(IManagerProvider managerProvider, IDataStore dataStore);
    }
}
