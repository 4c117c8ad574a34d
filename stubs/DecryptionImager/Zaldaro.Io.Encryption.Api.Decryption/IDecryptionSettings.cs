// Stand-in for Zaldaro.Io.Encryption.Api.Decryption.IDecryptionSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Decryption
{
    public interface IDecryptionSettings { }
}
