// Stand-in for Zaldaro.Io.FileBasedEncryption.Api.FbeEncryptedItemAttributes, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.FileBasedEncryption.Api
{
    public enum FbeEncryptedItemAttributes { }
}
