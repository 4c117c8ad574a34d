// Stand-in for Zaldaro.Model.JobKeys.IJobTypeKey, from an assembly that cannot be had here.
// A job type: the id the job engine and the case store know it by.
using System;

namespace Zaldaro.Model.JobKeys
{
    public interface IJobTypeKey
    {
        Guid Id { get; }
    }
}
