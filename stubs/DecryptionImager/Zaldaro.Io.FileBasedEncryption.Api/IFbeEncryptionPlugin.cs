// Stand-in for Zaldaro.Io.FileBasedEncryption.Api.IFbeEncryptionPlugin, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.FileBasedEncryption.Api
{
    public interface IFbeEncryptionPlugin { }
}
