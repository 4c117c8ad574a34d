// Stand-in for Zaldaro.Jobs.PreProcessingKeystore.KeystoreJobKey, from an assembly that cannot be had here.
using System;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs.PreProcessingKeystore
{
    public class KeystoreJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("8a2f4b6c-1d3e-4a5b-9c7d-2e4f6a8b0c13");

        public KeystoreJobKey()
            : base(KeyId, "Android keystore pre-processing")
        {
        }
    }
}
