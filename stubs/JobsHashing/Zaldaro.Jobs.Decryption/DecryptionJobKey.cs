// Stand-in for Zaldaro.Jobs.Decryption.DecryptionJobKey, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs.Decryption
{
    public class DecryptionJobKey { }
}
