// Stand-in for Zaldaro.Manager.ISourceManager, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using DiscUtils.Sources;
using Zaldaro.Application.Ief.Api.Settings;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface ISourceManager
    {
        ISource AddRootSource(SourceType sourceType, string value, string friendlyValue, string location);

        ISource AddChildSource(ISource parent, SourceType sourceType, string value, string friendlyValue, string location);

        ISource AddChildSource(ISource parent, SourceType sourceType, string value, string friendlyValue, string location, string md5Hash, string sha1Hash, string sha256Hash);

        /// <summary>Adds the child with the hashes the callback works out.</summary>
        ISource AddChildSource(ISource parent, SourceType sourceType, string value, string friendlyValue, string location, SourceHashes hashes);

        void AddSourceAttribute(ISource source, SourceAttributeType type, string value);

        void AddSourceAttribute(ISource source, SourceAttributeType type, object value, SourceAttributeCategories category = SourceAttributeCategories.None);

        void UpdateSourceAttribute(ISource source, string name, string value);

        IEnumerable<ISourceAttribute> GetSourceAttributes(ISource source);

        IEnumerable<ISourceAttribute> GetSourceAttributesBySourceIds(IEnumerable<SourceTypeId> sourceIds);

        /// <summary>The source with this id, or null.</summary>
        ISource GetBySourceId(SourceTypeId sourceId);

        IEnumerable<ISource> GetBySourceIds(IEnumerable<SourceTypeId> sourceIds);

        IEnumerable<ISource> GetDirectDescendants(ISource source);

        /// <summary>The source's location (its path from the root).</summary>
        string GetFlatSourcePathById(SourceTypeId sourceId);

        IEnumerable<ISource> GetSourcesBySourceTypeForRoot(IEnumerable<SourceType> sourceTypes, ISourceEvidence rootEvidence);

        ISourceTree GetSourceTreeByRootId(SourceTypeId rootSourceId);

        IEnumerable<ISourceEvidence> GetEvidenceBySource(ISource source);

        /// <summary>The evidence with this id, or null.</summary>
        ISourceEvidence GetEvidence(Guid sourceEvidenceId);

        IEnumerable<ISourceEvidence> GetSourceEvidenceByCase(ICaseInfo caseInfo);

        ISourceEvidence CreateSourceEvidence(ISource source, string evidenceNumber, string location, SearchingMode searchMode, IScan scan, Guid sourceEvidenceId);

        void AddToCaseInfo(ICaseInfo caseInfo, ISourceEvidence sourceEvidence);

        ISourceEvidence UpdateSourceEvidence(ISourceEvidence sourceEvidence, string evidenceNumber, string location, SearchingMode searchMode);
    }
}
