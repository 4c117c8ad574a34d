// Stand-in for Zaldaro.Jobs.IJob, from an assembly that cannot be had here.
// A job made by an IJobFactory; the jobs manager runs it on a case folder.
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Jobs
{
    public interface IJob
    {
        IJobId JobId { get; }

        /// <summary>Runs the job on the case in <paramref name="casePath"/> and returns its outcome.</summary>
        Task<JobActionStatus> Run(string casePath, CancellationToken cancellationToken);
    }
}
