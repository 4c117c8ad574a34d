// Stand-in for Zaldaro.Licensing.Interfaces.IFeature, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Licensing.Interfaces
{
    public interface IFeature { }
}
