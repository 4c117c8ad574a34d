// Stand-in for Zaldaro.Jobs.IJobsManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public interface IJobsManager { }
}
