// Stand-in for Zaldaro.Jobs.PreProcessingKeystore.KeystoreJobFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs.PreProcessingKeystore
{
    public class KeystoreJobFactory { }
}
