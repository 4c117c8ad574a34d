// Stand-in for Zaldaro.Jobs.PreProcessingKeychain.KeychainJobKey, from an assembly that cannot be had here.
using System;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs.PreProcessingKeychain
{
    public class KeychainJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("3e5d9a40-7c1b-4f0e-a2d6-91b8c4e7f312");

        public KeychainJobKey()
            : base(KeyId, "iOS keychain pre-processing")
        {
        }
    }
}
