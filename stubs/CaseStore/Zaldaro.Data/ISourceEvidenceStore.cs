// Stand-in for Zaldaro.Data.ISourceEvidenceStore, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Model.Case;

namespace Zaldaro.Data
{
    public interface ISourceEvidenceStore
    {
        ISourceEvidence Add(ISource source, string evidenceNumber, string location, SearchingMode searchMode, Guid sourceEvidenceId);
    }
}
