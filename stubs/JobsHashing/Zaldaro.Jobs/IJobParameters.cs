// Stand-in for Zaldaro.Jobs.IJobParameters, from an assembly that cannot be had here.
using System.Collections.Generic;

namespace Zaldaro.Jobs
{
    public interface IJobParameters
    {
        /// <summary>The values handed to the job, in order.</summary>
        IReadOnlyList<object> Values { get; }
    }
}
