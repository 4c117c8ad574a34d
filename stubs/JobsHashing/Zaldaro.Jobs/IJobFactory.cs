// Stand-in for Zaldaro.Jobs.IJobFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public interface IJobFactory { }
}
