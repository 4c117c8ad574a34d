// Stand-in for Zaldaro.Model.JobKeys.IJobTypeKey, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.JobKeys
{
    public interface IJobTypeKey { }
}
