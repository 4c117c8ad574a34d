using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Model.Case.Errors;
using System;

namespace Zaldaro.Engine.Common.Search {
    /// <summary>
    /// Event args for use when there is a problem during a search
    /// </summary>
    public class SearchProblemEventArgs : EventArgs {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="scanId">Search process ID</param>
        /// <param name="evidenceNumber">verbose name of the evidence number that had a problem</param>
        /// <param name="sourceString">description of the item within that evidence</param>
        /// <param name="hunter">hunter involved in the parsing of the data</param>
        /// <param name="errorGroup">Error group that describes the problem cateogry</param>
        /// <param name="reason">reason description as to what the problem is</param>
        /// <param name="exception">The exception object thrown from the error</param>
        /// <param name="details">details as to what were the paramaters that led to the fault</param>
        public SearchProblemEventArgs(ScanTypeId scanId, string evidenceNumber, string sourceString, IHunter hunter, ErrorGroup errorGroup, ErrorReason reason, Exception exception, string details) {
            // Set only by this overload; Source stays null, so handlers must read EvidenceNumber
            // and SourceString here instead of Source.
            ScanId = scanId;
            EvidenceNumber = evidenceNumber;
            SourceString = sourceString;
            Hunter = hunter;
            ErrorGroup = errorGroup;
            Reason = reason;
            Exception = exception;
            Details = details;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public SearchProblemEventArgs(ScanTypeId scanId, ISearchableSource source, IHunter hunter, ErrorGroup errorGroup, ErrorReason reason, Exception exception, string details) {
            // Set only by this overload; EvidenceNumber and SourceString stay null, so handlers
            // must read Source instead.
            ScanId = scanId;
            Source = source;
            Hunter = hunter;
            ErrorGroup = errorGroup;
            Reason = reason;
            Exception = exception;
            Details = details;
        }

        /// <summary>
        /// Search process ID
        /// </summary>
        public ScanTypeId ScanId { get; }

        /// <summary>
        /// The source object
        /// </summary>
        public ISearchableSource Source { get; }

        /// <summary>
        /// verbose name of the evidence number that had a problem
        /// </summary>
        public string EvidenceNumber { get; }

        /// <summary>
        /// description of the item within that evidence; null when the args were built from an
        /// ISearchableSource.
        /// </summary>
        public string SourceString { get; }

        /// <summary>
        /// hunter involved in the parsing of the data
        /// </summary>
        public IHunter Hunter { get; }

        /// <summary>
        /// Error group that describes the problem cateogry
        /// </summary>
        public ErrorGroup ErrorGroup { get; }

        /// <summary>
        /// reason description as to what the problem is
        /// </summary>
        public ErrorReason Reason { get; }

        /// <summary>
        /// The exception object thrown from the error
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// details as to what were the paramaters that led to the fault
        /// </summary>
        public string Details { get; }
    }
}
