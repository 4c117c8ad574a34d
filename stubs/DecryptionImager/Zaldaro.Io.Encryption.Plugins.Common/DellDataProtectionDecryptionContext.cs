// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.DellDataProtectionDecryptionContext, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    public class DellDataProtectionDecryptionContext { }
}
