// Stand-in for Zaldaro.Io.Encryption.Api.IEncryptionTypeInfo, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api
{
    public interface IEncryptionTypeInfo { }
}
