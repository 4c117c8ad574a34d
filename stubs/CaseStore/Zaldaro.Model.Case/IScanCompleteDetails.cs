// Stand-in for Zaldaro.Model.Case.IScanCompleteDetails, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Model.Case.Api.Scan;

namespace Zaldaro.Model.Case
{
    public interface IScanCompleteDetails
    {
        ScanStatus Status { get; }

        DateTime StartTime { get; }

        DateTime EndTime { get; }
    }
}
