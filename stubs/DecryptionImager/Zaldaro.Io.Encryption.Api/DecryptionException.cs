// Stand-in for Zaldaro.Io.Encryption.Api.DecryptionException, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api
{
    public class DecryptionException : Exception { }
}
