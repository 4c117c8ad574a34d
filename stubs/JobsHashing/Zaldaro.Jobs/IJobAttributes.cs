// Stand-in for the job results of Zaldaro.Jobs that the case keeps, from an assembly that cannot be had here.
// A job that reports named results after its run; the jobs manager keeps them as the job's attributes in the case store.
using System.Collections.Generic;

namespace Zaldaro.Jobs
{
    public interface IJobAttributes
    {
        IReadOnlyDictionary<string, string> Attributes { get; }
    }
}
