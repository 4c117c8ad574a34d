// Stand-in for Zaldaro.Jobs.UpdateHashSetsFromCentralJobKey, from an assembly that cannot be had here.
using System;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs
{
    public class UpdateHashSetsFromCentralJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("e7a93c50-4f2d-4b1e-9a6c-3d8f1b2e5a15");

        public UpdateHashSetsFromCentralJobKey()
            : base(KeyId, "Update hash sets from central")
        {
        }
    }
}
