// Stand-in for Zaldaro.Jobs.Mem2Json.Mem2JsonJobKey, from an assembly that cannot be had here.
using System;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs.Mem2Json
{
    public class Mem2JsonJobKey : JobTypeKey
    {
        public static readonly Guid KeyId = new Guid("c41e7d2a-5b9f-4e3c-8a1d-7f2b6e9c0d14");

        public Mem2JsonJobKey()
            : base(KeyId, "Memory to JSON")
        {
        }
    }
}
