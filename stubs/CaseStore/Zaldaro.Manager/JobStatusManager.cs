// Stand-in for Zaldaro.Manager.JobStatusManager, from an assembly that cannot be had here.
// Case jobs are run and recorded by the job queue
// of the jobs stand-in, not in this store, so the case holds no job records here.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Manager
{
    internal sealed class JobStatusManager : IJobStatusManager
    {
        public IJobAttribute GetJobAttribute(Guid jobId, string name)
        {
            return null;
        }

        public IEnumerable<ICaseJob> GetAllJobsWithJobTypeKey(Guid jobTypeKey)
        {
            return Enumerable.Empty<ICaseJob>();
        }
    }
}
