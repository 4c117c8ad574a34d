// Stand-in for Zaldaro.Jobs.IJobFactory, from an assembly that cannot be had here.
using Zaldaro.Model.Case;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs
{
    public interface IJobFactory
    {
        IJobTypeKey JobTypeKey { get; }

        bool TryCreate(IUserInfo user, IJobId jobId, out IJob job, IJobParameters args);
    }
}
