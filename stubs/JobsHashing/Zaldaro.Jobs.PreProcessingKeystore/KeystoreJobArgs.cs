// Stand-in for Zaldaro.Jobs.PreProcessingKeystore.KeystoreJobArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs.PreProcessingKeystore
{
    public class KeystoreJobArgs { }
}
