// Stand-in for Zaldaro.Manager.IHitManager, from an assembly that cannot be had here.
using System.Collections.Generic;
using System.IO;
using Zaldaro.Application.Ief.Api.Settings;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface IHitManager
    {
        IScanArtifactHit CreateHit(
            IScannedHit scannedHit,
            ICaseAttachmentManager caseAttachmentManager,
            ICaseAttachmentContentManager caseAttachmentContentManager,
            IKeywordSearchTermManager keywordSearchTermManager,
            IMediaCategoryManager mediaCategoryManager,
            bool writeFragments);

        void AddHitFragment(
            IScanArtifactHit hit,
            IArtifactDefinitionVersion artifactVersion,
            string fragmentName,
            string value,
            Stream content,
            string mimeType,
            ICaseAttachmentManager caseAttachmentManager,
            ICaseAttachmentContentManager caseAttachmentContentManager,
            IKeywordSearchTermManager keywordSearchTermManager);

        void AddHitHash(string hash, SourceTypeId rootSourceId, ScanArtifactHitTypeId hitId);

        IEnumerable<IHitHash> GetHitHashesByRootSourceId(SourceTypeId rootSourceId);

        /// <summary>The sources under the root that hold hits from deleted files.</summary>
        IEnumerable<IHitLocation> GetDeletedHitLocationsFromRootSourceId(SourceTypeId rootSourceId);

        void ClearArtifactFromFragmentDefinitionCache(IArtifactDefinitionVersion artifactVersion);
    }
}
