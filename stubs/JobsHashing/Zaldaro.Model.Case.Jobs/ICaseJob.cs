// Stand-in for Zaldaro.Model.Case.Jobs.ICaseJob, from an assembly that cannot be had here.
// A job recorded in the case: its id and the scan it belongs to.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Model.Case.Jobs
{
    public interface ICaseJob
    {
        Guid JobId { get; }

        ScanTypeId ScanId { get; }
    }
}
