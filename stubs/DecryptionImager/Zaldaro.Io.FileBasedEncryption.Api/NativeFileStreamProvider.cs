// Stand-in for Zaldaro.Io.FileBasedEncryption.Api.NativeFileStreamProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.FileBasedEncryption.Api
{
    public class NativeFileStreamProvider { }
}
