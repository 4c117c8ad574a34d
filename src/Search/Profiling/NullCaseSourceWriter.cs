/*
 * Source writer that makes in-memory LegacySource objects without storing anything. The path-based
 * and entry-based create methods build a LegacySource from the given path and the search's
 * evidence number. All but the two CreateSourceWithoutMetadata overloads mark the source as
 * UnInitialized. CreateSource, file-slack and uninitialized-area requests return null. Metadata
 * and attribute methods do nothing, and source evidence is built as a LegacySourceEvidence with
 * the given mode. Every creation method that reads searchInfo.EvidenceNumber needs a non-null
 * searchInfo.
 */
namespace Zaldaro.Engine.Common.Search.Profiling
{
    using System;
    using Zaldaro.Axiom.Common.Api.Sources;
    using Zaldaro.Axiom.Model.Case.Api.Sources;
    using Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces;
    using Zaldaro.Axiom.Model.Case.Api.Ids;
    using Zaldaro.Application.Ief.Api.Search;
    using Zaldaro.Engine.Common.Search.Sources;
    using Zaldaro.Engine.Common.Search.Sources.Legacy;
    using Zaldaro.Engine.Common.Search.Legacy.Model;
    using Zaldaro.Engine.Common.SearchDefinitions;
    using Zaldaro.Application.Search.Locations;
    using Zaldaro.Model.Case;
    using DiscUtils;
    using DiscUtils.Ntfs.Entries;

    public sealed class NullCaseSourceWriter : ICaseSourceWriter, ICaseRootSourceWriter, ILegacyCaseSourceWriter
    {
        /// <summary>
        /// Passed into every LegacySource this writer builds; the constructor does not check it.
        /// </summary>
        private readonly ITypeIdFactory _typeIdFactory;

        public NullCaseSourceWriter(ITypeIdFactory typeIdFactory)
        {
            _typeIdFactory = typeIdFactory;
        }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Returns the same evidence unchanged; the new searching mode is not applied.
        /// </summary>
        public ISourceEvidence UpdateSearchingMode(ISourceEvidence sourceEvidence, SearchingMode searchingMode)
        {
            return sourceEvidence;
        }

        public ISource CreateRootSource(ISearchInformation searchInfo, ISearchDefinition searchDef, ILocationInfo locationInfo)
        {
            // locationInfo must be an IRootSourceLocationInfo: another type throws
            // InvalidCastException on the cast, and null fails when SourcePath is read.
            return new LegacySource(this._typeIdFactory, searchInfo, ((IRootSourceLocationInfo)locationInfo).SourcePath, searchInfo.EvidenceNumber, SourceType.UnInitialized);
        }

        public ISource CreateSourceForEntry(ISearchInformation searchInfo, IFileSystemEntry entry)
        {
            // A null entry gives a source with a null path instead of an exception.
            return new LegacySource(this._typeIdFactory, searchInfo, entry?.Path, searchInfo.EvidenceNumber, SourceType.UnInitialized);
        }

        public ISource CreateSourceForImage(ISearchInformation searchInfo, IFile imageFile)
        {
            return new LegacySource(this._typeIdFactory, searchInfo, imageFile?.Path, searchInfo.EvidenceNumber, SourceType.UnInitialized);
        }

        public ISource CreateSource(ISource parent, SourceType sourceType, string value)
        {
            // Child sources are not created, so callers get null and must handle it.
            return null;
        }

        public ISourceEvidence CreateSourceEvidence(ISource source, string evidenceNumber, string location, SearchingMode searchMode, Guid sourceEvidenceGuid)
        {
            // The sourceEvidenceGuid argument is not stored in the evidence.
            return new LegacySourceEvidence(source, evidenceNumber, location, searchMode);
        }

        public void AddAttributeToSource(ISource source, SourceAttributeType type, string attributeValue)
        {
            return;
        }

        public ISource CreateFileSlackSource(ISearchInformation searchInfo, ISource parent)
        {
            // Slack sources are not made; the result is null, as it is for uninitialized file
            // areas below.
            return null;
        }

        public ISource CreateUninitializedFileAreaSource(ISearchInformation searchInfo, ISource parent)
        {
            return null;
        }

        public ISource CreateSourceForFile(ISearchInformation searchInfo, string path)
        {
            return new LegacySource(this._typeIdFactory, searchInfo, path, searchInfo.EvidenceNumber, SourceType.UnInitialized);
        }

        public ISource CreateSourceForHiberfil(ISearchInformation searchInfo, string path)
        {
            return new LegacySource(this._typeIdFactory, searchInfo, path, searchInfo.EvidenceNumber, SourceType.UnInitialized);
        }

        public ISource CreateSourceForDirectory(ISearchInformation searchInfo, string path)
        {
            return new LegacySource(this._typeIdFactory, searchInfo, path, searchInfo.EvidenceNumber, SourceType.UnInitialized);
        }

        public ISource CreateSourceForImage(ISearchInformation searchInfo, string path)
        {
            return new LegacySource(this._typeIdFactory, searchInfo, path, searchInfo.EvidenceNumber, SourceType.UnInitialized);
        }

        public ISource CreateSourceWithoutMetadata(ISearchInformation searchInfo, string path, SourceType sourceType)
        {
            // These two overloads are the only ones that keep the caller's sourceType; the others
            // use UnInitialized.
            return new LegacySource(this._typeIdFactory, searchInfo, path, searchInfo.EvidenceNumber, sourceType);
        }

        public ISource CreateSourceWithoutMetadata(ISearchInformation searchInfo, string path, SourceType sourceType, IDeletedFileSystemEntry deletedEntry)
        {
            // The path argument is ignored; the deleted entry's path is used, and it is null when
            // deletedEntry is null.
            return new LegacySource(this._typeIdFactory, searchInfo, deletedEntry?.Path, searchInfo.EvidenceNumber, sourceType);
        }

        public void CompleteSourceMetadata(ISearchInformation searchInfo, string path, SourceType sourceType)
        {
            // No metadata is kept, so the three CompleteSourceMetadata overloads do nothing.
            return;
        }

        public void CompleteSourceMetadata(ISearchInformation searchInfo, string path, SourceType sourceType, IDeletedFileSystemEntry deletedEntry)
        {
            return;
        }

        public void CompleteSourceMetadata(ISource source, IMftOnlyFileSystemEntry entry)
        {
            return;
        }

        public ISource CreateSourceForDeleted(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedFile, SourceType sourceType)
        {
            // The sourceType argument is ignored here, and the source is marked UnInitialized.
            return new LegacySource(this._typeIdFactory, searchInfo, deletedFile?.Path, searchInfo.EvidenceNumber, SourceType.UnInitialized);
        }
    }
}
