// Stand-in for Zaldaro.Jobs.IJobParameters, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public interface IJobParameters { }
}
