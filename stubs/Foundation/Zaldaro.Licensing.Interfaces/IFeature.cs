// Stand-in for Zaldaro.Licensing.Interfaces.IFeature, from an assembly that cannot be had here.
// A licensed feature. The stand-in licence service never licenses one.
using System;

namespace Zaldaro.Licensing.Interfaces
{
    public interface IFeature
    {
    }
}
