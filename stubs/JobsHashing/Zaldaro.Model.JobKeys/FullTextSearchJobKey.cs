// Stand-in for Zaldaro.Model.JobKeys.FullTextSearchJobKey, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.JobKeys
{
    public class FullTextSearchJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("2a7c3d4e-9f5b-4c6d-8e1f-1b2c3d4e5f17");

        public FullTextSearchJobKey()
            : base(KeyId, "Full-text-search indexing")
        {
        }
    }
}
