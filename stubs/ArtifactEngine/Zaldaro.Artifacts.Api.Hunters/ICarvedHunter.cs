// Stand-in for Zaldaro.Artifacts.Api.Hunters.ICarvedHunter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Hunters
{
    public interface ICarvedHunter { }
}
