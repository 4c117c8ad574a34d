// Stand-in for Zaldaro.Manager.IJobStatusManager, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Manager
{
    /// <summary>The case jobs recorded in the case and their attributes.</summary>
    public interface IJobStatusManager
    {
        /// <summary>The job's attribute of that name, or null.</summary>
        IJobAttribute GetJobAttribute(Guid jobId, string name);

        IEnumerable<ICaseJob> GetAllJobsWithJobTypeKey(Guid jobTypeKey);

        /// <summary>Records a job of a type (for a scan, or the empty scan id) with its status.</summary>
        void SetJobStatus(Guid jobId, Guid jobTypeKey, Axiom.Model.Case.Api.TypeId.Types.ScanTypeId scanId, JobActionStatus status);

        /// <summary>The recorded status of the job, or null when it is not recorded.</summary>
        JobActionStatus? GetJobStatus(Guid jobId);

        void SetJobAttribute(Guid jobId, string name, string value);
    }
}
