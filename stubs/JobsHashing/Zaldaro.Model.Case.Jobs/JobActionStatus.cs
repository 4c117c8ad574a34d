// Stand-in for Zaldaro.Model.Case.Jobs.JobActionStatus, from an assembly that cannot be had here.
// The outcome of a job's last run; NotRun when it has not run (or its status was cleared).
namespace Zaldaro.Model.Case.Jobs
{
    public enum JobActionStatus
    {
        NotRun = 0,
        Running,
        Completed,
        Failed,
        Cancelled
    }
}
