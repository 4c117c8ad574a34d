// Stand-in for Zaldaro.Data.IDataStore, from an assembly that cannot be had here.
// The case store: one SQLite connection to the case database.
using Zaldaro.Utilities.DateTimeFormat;

namespace Zaldaro.Data
{
    public interface IDataStore
    {
        /// <summary>How dates are written into the store.</summary>
        IDateTimeFormatter DateTimeFormatter { get; }

        ISourceEvidenceStore SourceEvidence { get; }

        IScanEvidenceStore ScanEvidence { get; }

        IFragmentDefinitionStore FragmentDefinition { get; }

        /// <summary>Starts (or nests) one transaction; the calling thread holds the store until the matching EndUpdate.</summary>
        void BeginUpdate();

        /// <summary>Ends the update begun last; the outermost one commits.</summary>
        void EndUpdate();

        /// <summary>Writes everything pending to the database file.</summary>
        void Flush();

        /// <summary>Completes the case database at the end of a scan.</summary>
        void FinalizeDataStore();

        void Close();
    }
}
