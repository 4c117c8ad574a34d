// Stand-in for Zaldaro.Jobs.Decryption.DecryptionJobKey, from an assembly that cannot be had here.
using System;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs.Decryption
{
    public class DecryptionJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("0b7f6c1e-2d4a-4c55-8d3e-6a1f0e9b7c21");

        public DecryptionJobKey()
            : base(KeyId, "Decryption")
        {
        }
    }
}
