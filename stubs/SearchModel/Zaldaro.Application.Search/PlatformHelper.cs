// Stand-in for Zaldaro.Application.Search.PlatformHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search
{
    public static class PlatformHelper { }
}
