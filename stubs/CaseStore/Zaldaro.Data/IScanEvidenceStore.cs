// Stand-in for Zaldaro.Data.IScanEvidenceStore, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Data
{
    /// <summary>Which evidence each scan went through.</summary>
    public interface IScanEvidenceStore
    {
        void Add(ScanTypeId scanId, Guid sourceEvidenceId);
    }
}
