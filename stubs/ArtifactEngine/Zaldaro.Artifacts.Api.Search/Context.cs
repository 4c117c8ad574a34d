// Stand-in for Zaldaro.Artifacts.Api.Search.Context, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Search
{
    public class Context { }
}
