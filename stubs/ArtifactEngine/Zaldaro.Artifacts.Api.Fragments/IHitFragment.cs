// Stand-in for Zaldaro.Artifacts.Api.Fragments.IHitFragment, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Fragments
{
    public interface IHitFragment { }
}
