// Stand-in for Zaldaro.Jobs.IJob, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public interface IJob { }
}
