// Stand-in for Zaldaro.Jobs.IJobId, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public interface IJobId
    {
        Guid Id { get; }
    }
}
