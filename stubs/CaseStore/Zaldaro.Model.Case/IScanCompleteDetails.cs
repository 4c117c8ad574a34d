// Stand-in for Zaldaro.Model.Case.IScanCompleteDetails, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public interface IScanCompleteDetails { }
}
