// Stand-in for Zaldaro.Jobs.PreProcessingKeychain.KeychainJobFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs.PreProcessingKeychain
{
    public class KeychainJobFactory { }
}
