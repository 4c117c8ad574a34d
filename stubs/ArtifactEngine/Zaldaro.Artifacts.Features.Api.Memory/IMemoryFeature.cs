// Stand-in for Zaldaro.Artifacts.Features.Api.Memory.IMemoryFeature, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Features.Api.Memory
{
    public interface IMemoryFeature { }
}
