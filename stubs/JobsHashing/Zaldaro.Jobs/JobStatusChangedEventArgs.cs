// Stand-in for Zaldaro.Jobs.JobStatusChangedEventArgs, from an assembly that cannot be had here.
using System;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs
{
    public class JobStatusChangedEventArgs : EventArgs
    {
        public JobStatusChangedEventArgs(IJobTypeKey jobTypeKey, string casePath, JobActionStatus status)
        {
            JobTypeKey = jobTypeKey;
            CasePath = casePath;
            Status = status;
        }

        public IJobTypeKey JobTypeKey { get; }

        public string CasePath { get; }

        public JobActionStatus Status { get; }
    }
}
