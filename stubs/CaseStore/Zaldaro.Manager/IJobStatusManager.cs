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
    }
}
