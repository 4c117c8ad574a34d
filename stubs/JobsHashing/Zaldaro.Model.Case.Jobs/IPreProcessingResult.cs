// Stand-in for Zaldaro.Model.Case.Jobs.IPreProcessingResult, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Jobs
{
    public interface IPreProcessingResult { }
}
