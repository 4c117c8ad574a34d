// Stand-in for Zaldaro.Model.JobKeys.SourceLocationUpdateJobKey, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.JobKeys
{
    public class SourceLocationUpdateJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("3b8d4e5f-0a6c-4d7e-9f20-2c3d4e5f6a18");

        public SourceLocationUpdateJobKey()
            : base(KeyId, "Source location update")
        {
        }
    }
}
