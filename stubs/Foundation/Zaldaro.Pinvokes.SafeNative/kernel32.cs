// Stand-in for Zaldaro.Pinvokes.SafeNative.kernel32, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Pinvokes.SafeNative
{
    public static class kernel32 { }
}
