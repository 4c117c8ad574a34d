// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.Serialization.DecryptionContextConverter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Plugins.Common.Serialization
{
    public class DecryptionContextConverter { }
}
