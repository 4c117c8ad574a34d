// Stand-in for Zaldaro.Artifacts.Api.Hunters.ICarvedHunter, from an assembly that cannot be had here.
// A hunter that runs over raw buffers (carving) rather than whole files.
using System;

namespace Zaldaro.Artifacts.Api.Hunters
{
    public interface ICarvedHunter : IHunter
    {
    }
}
