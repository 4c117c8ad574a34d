// Stand-in for Zaldaro.Artifacts.Api.Engine.Platforms, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Engine
{
    public enum Platforms { }
}
