// Stand-in for Zaldaro.Model.Case.Jobs.CaseJob, from an assembly that cannot be had here.
// A job as the case store keeps it.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Model.Case.Jobs
{
    public class CaseJob : ICaseJob
    {
        public CaseJob(Guid jobId, ScanTypeId scanId)
        {
            JobId = jobId;
            ScanId = scanId;
        }

        public Guid JobId { get; }

        public ScanTypeId ScanId { get; }
    }
}
