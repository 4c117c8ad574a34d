// Stand-in for Zaldaro.Jobs.IJobStatusReport, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public interface IJobStatusReport { }
}
