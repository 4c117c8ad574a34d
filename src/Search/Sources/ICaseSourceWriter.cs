using System;
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Search.Sources.Legacy;
using Zaldaro.Model.Case;
using Zaldaro.Application.Ief.Api.Search;
using Guid = System.Guid;

namespace Zaldaro.Engine.Common.Search.Sources
{
    /// <summary>
    /// Defines a contract for creating case sources for processing
    /// </summary>
    public interface ICaseSourceWriter : ICaseRootSourceWriter, IDisposable, ILegacyCaseSourceWriter
    {
        /// <summary>
        /// Creates source for an IIfsEntry
        /// </summary>
        ISource CreateSourceForEntry(ISearchInformation searchInfo, IFileSystemEntry entry);

        /// <summary>
        /// Takes an IFile, not a string path, so it is distinct from the string overload on the
        /// legacy writer interface.
        /// </summary>
        ISource CreateSourceForImage(ISearchInformation searchInfo, IFile imageFile);

        /// <summary>
        /// Helper method to create source info object
        /// </summary>
        ISource CreateSource(
            ISource parent,
            SourceType sourceType,
            string value);

        /// <summary>
        /// Creates a SourceEvidence object
        /// </summary>
        /// <param name="source">Associated source</param>
        /// <param name="evidenceNumber">Associated evidenceNumber</param>
        /// <param name="location">Associated location</param>
        /// <param name="searchMode">Source searching mode</param>
        /// <param name="sourceEvidenceGuid">Source evidence GUID</param>
        ISourceEvidence CreateSourceEvidence(ISource source, string evidenceNumber, string location,
            SearchingMode searchMode, Guid sourceEvidenceGuid);

        /// <summary>
        /// Attaches a typed attribute with a string value to an already created source.
        /// </summary>
        void AddAttributeToSource(
            ISource source, SourceAttributeType type, string attributeValue);

        /// <summary>
        /// Adds a child source for file slack beneath the given parent, so slack hits stay linked
        /// to the file they came from.
        /// </summary>
        ISource CreateFileSlackSource(
            ISearchInformation searchInfo, ISource parent);

        /// <summary>
        /// Adds a child source for the uninitialized area beneath the given parent.
        /// </summary>
        ISource CreateUninitializedFileAreaSource(
            ISearchInformation searchInfo, ISource parent);

        /// <summary>
        /// Returns the evidence with the new mode, so callers should use the returned value rather
        /// than the argument they passed in.
        /// </summary>
        ISourceEvidence UpdateSearchingMode(ISourceEvidence sourceEvidence, SearchingMode searchingMode);
    }
}
