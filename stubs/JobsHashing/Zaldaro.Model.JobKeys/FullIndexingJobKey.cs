// Stand-in for Zaldaro.Model.JobKeys.FullIndexingJobKey, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.JobKeys
{
    public class FullIndexingJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("1f6b2c3d-8e4a-4b5c-9d7e-0a1b2c3d4e16");

        public FullIndexingJobKey()
            : base(KeyId, "Full content indexing")
        {
        }
    }
}
