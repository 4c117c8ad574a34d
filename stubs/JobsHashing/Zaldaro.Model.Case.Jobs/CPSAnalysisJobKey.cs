// Stand-in for Zaldaro.Model.Case.Jobs.CPSAnalysisJobKey, from an assembly that cannot be had here.
using System;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Model.Case.Jobs
{
    public class CPSAnalysisJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("5a0c2e8e-8f7e-4a57-9b8e-1c2b7f6d0a11");

        public CPSAnalysisJobKey()
            : base(KeyId, "CPS analysis")
        {
        }
    }
}
