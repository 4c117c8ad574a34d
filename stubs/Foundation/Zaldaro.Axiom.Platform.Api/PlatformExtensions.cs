// Stand-in for Zaldaro.Axiom.Platform.Api.PlatformExtensions, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Platform.Api
{
    public static class PlatformExtensions { }
}
