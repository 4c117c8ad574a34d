// Stand-in for Zaldaro.Axiom.Model.Case.Api.Scan.IScan, from an assembly that cannot be had here.
// A scan record of the case.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Axiom.Model.Case.Api.Scan
{
    public interface IScan : IEquatable<IScan>
    {
        ScanTypeId ScanId { get; }

        Guid CaseInfoId { get; }

        Guid ProductConfigId { get; }

        DateTime Start { get; }

        DateTime? End { get; }

        ScanStatus Status { get; }

        string Name { get; }

        Guid ScannedBy { get; }
    }
}
