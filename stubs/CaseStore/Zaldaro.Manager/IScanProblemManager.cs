// Stand-in for Zaldaro.Manager.IScanProblemManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScanProblemManager { }
}
