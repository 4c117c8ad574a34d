/*
 * Case writer that writes nothing to the case. It builds the null source and artifact writers and
 * keeps the given collaborators so callers can still read them as properties. The scan start,
 * cancel and complete methods have no effect. UpdateSearchInfo is its only method that changes
 * another object: it copies this writer's case info and scan into the search information. Dispose
 * passes on to the two inner writers.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Manager.Attachments;
using Zaldaro.Axiom.Model.Case.Api.Ids;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Profiling;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.FileHashing;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Errors;
using Zaldaro.Contracts;
using Zaldaro.Data;
using Zaldaro.Utilities.DateTimeFormat;
using Zaldaro.Axiom.Common.Keywords;

namespace Zaldaro.Engine.Common.Search.Profiling
{
    public sealed class NullCaseWriter : ICaseWriter
    {
        /// <summary>
        /// None of the arguments are checked. SourceKeyGenerator and FilesWithHashImporter are
        /// never set, so both stay null.
        /// </summary>
        public NullCaseWriter(
            ITypeIdFactory typeIdFactory,
            IDataStore caseDataStore,
            IManagerProvider managerProvider,
            ICaseInfo caseInfo,
            IScan scan)
        {
            // The two inner writers are owned by this instance and disposed with it.
            SourceWriter       = new NullCaseSourceWriter(typeIdFactory);
            ArtifactWriter     = new NullCaseArtifactWriter();
            ManagerProvider    = managerProvider;
            Scan               = scan;
            CaseInfo           = caseInfo;
            CaseDataStore      = caseDataStore;
            DateTimeFormatter  = new DateTimeFormatter(false);
        }

        /// <inheritdoc />
        public event EventHandler<CaseWritingStartedEventArgs> CaseWriterScanStarting
        {
            // Handlers are thrown away on add, so subscribers are never called and removing them
            // is harmless.
            add    { }
            remove { }
        }

        /// <inheritdoc />
        public ICaseSourceWriter SourceWriter { get; }

        /// <inheritdoc />
        public ICaseArtifactWriter ArtifactWriter { get; }

        /// <inheritdoc />
        public IManagerProvider ManagerProvider { get; }

        /// <inheritdoc />
        public ISourceKeyGenerator SourceKeyGenerator { get; }

        /// <inheritdoc />
        public IScan Scan { get; }

        /// <inheritdoc />
        public ICaseInfo CaseInfo { get; }

        /// <inheritdoc />
        public IDataStore CaseDataStore { get; }

        /// <inheritdoc />
        public ICaseAttachmentManagerConfiguration AttachmentsConfiguration
        {
            get
            {
                // Each call returns the shared Empty configuration rather than one built from the
                // case.
                return CaseAttachmentManagerConfiguration.Empty;
            }
        }

        /// <inheritdoc />
        public IHashFileManager FilesWithHashImporter { get; }

        /// <inheritdoc />
        public IDateTimeFormatter DateTimeFormatter { get; }


        public void Dispose()
        {
            Dispose(true);
        }

        public void CompleteScan(DateTime endTime, ScanStatus scanStatus, out TimeSpan finalizeDuration)
        {
            // No finalization happens, so the reported duration is always zero.
            finalizeDuration = TimeSpan.Zero;
        }

        public void CancelScan(DateTime endTime)
        {
            return;
        }

        public void StartScan(DateTime startTime)
        {
            return;
        }

        public void UpdateSearchInfo(ISearchInformation searchInfo)
        {
            // Gives the search this writer's case and scan; a null searchInfo throws
            // NullReferenceException.
            searchInfo.CaseInfo = this.CaseInfo;
            searchInfo.Scan = this.Scan;
        }

        /// <inheritdoc />
        public bool TrySetupKeywordSearchTerms(IEnumerable<IKeyword> keywords)
        {
            // Reports success without storing the keywords, so keyword setup never fails with this
            // writer.
            return true;
        }

        /// <summary>
        /// The disposing flag is ignored and there is no disposed guard, so each Dispose call
        /// reaches both inner writers again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            SourceWriter.Dispose();
            ArtifactWriter.Dispose();
        }
    }
}
