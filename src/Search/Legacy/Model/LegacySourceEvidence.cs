namespace Zaldaro.Engine.Common.Search.Legacy.Model
{
    using Zaldaro.Axiom.Model.Case.Api.Sources;
    using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
    using Zaldaro.Model.Case;
    using System;

    /// <summary>
    /// A simple in-memory version of <see cref="ISourceEvidence"/>.
    /// </summary>
    public class LegacySourceEvidence :
        ISourceEvidence
    {
        /// <summary>
        /// SourceId reads through this reference on every access, so a null source fails when
        /// SourceId is read, not at construction.
        /// </summary>
        private readonly ISource _source;

        /// <summary>
        /// Initializes a new instance of <see cref="LegacySourceEvidence"/>.
        /// </summary>
        /// <param name="source">Specifies the underlying source.</param>
        /// <param name="evidenceNumber">Specifies the evidence number to associate with the source.</param>
        /// <param name="location">Specifies the location to search.</param>
        /// <param name="searchMode">Specifices the search mode for source evidence.</param>
        public LegacySourceEvidence(
            ISource source,
            string evidenceNumber,
            string location,
            SearchingMode searchMode)
        {
            // location is stored separately from the source, so it can differ from
            // source.Location.
            _source = source;
            EvidenceNumber = evidenceNumber;
            // Each instance gets a new random id, so equality holds only for the same instance or
            // objects carrying its id.
            SourceEvidenceId = Guid.NewGuid();
            Location = location;
            SearchMode = searchMode;
        }

        /// <summary>
        /// Gets the source id.
        /// </summary>
        public SourceTypeId SourceId => _source.SourceId;

        /// <summary>
        /// Gets the source evidence id.
        /// </summary>
        public Guid SourceEvidenceId { get; }

        /// <summary>
        /// Gets the evidence number associated with this target.
        /// </summary>
        public string EvidenceNumber { get; }

        /// <summary>
        /// Gets the location (absolute path) to this target.
        /// </summary>
        public string Location { get; }

        /// <summary>
        /// Get the source searching mode that dictates allocated or unallocated drive space is searched.
        /// </summary>
        public SearchingMode SearchMode { get; }

        /// <summary>
        /// Determines if two <see cref="ISourceEvidence"/> objects are equal.
        /// </summary>
        /// <param name="other">The second <see cref="ISourceEvidence"/> to test.</param>
        /// <returns>true if they are equal, false otherwise.</returns>
        public bool Equals(ISourceEvidence other)
        {
            // Equality ignores source, evidence number, location and mode. A null argument throws.
            return SourceEvidenceId == other.SourceEvidenceId;
        }
    }
}
