// Stand-in for Zaldaro.Jobs.IJobsManager, from an assembly that cannot be had here.
using System.Threading.Tasks;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs
{
    public interface IJobsManager
    {
        void ClearStatus(IJobTypeKey jobTypeKey, string casePath);

        Task StartJob(IJobTypeKey jobTypeKey, string casePath, IUserInfo user, IJobParameters jobParameters);

        bool TryGetJobActionStatus(IJobTypeKey jobTypeKey, string casePath, out JobActionStatus status);
    }
}
