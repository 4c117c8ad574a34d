// Stand-in for Zaldaro.Artifacts.Api.Engine.IRegistrar, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Engine
{
    public interface IRegistrar { }
}
