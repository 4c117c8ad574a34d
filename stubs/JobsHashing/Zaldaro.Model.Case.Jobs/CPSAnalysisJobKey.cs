// Stand-in for Zaldaro.Model.Case.Jobs.CPSAnalysisJobKey, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Jobs
{
    public class CPSAnalysisJobKey { }
}
