// Stand-in for Zaldaro.Features.IFeature, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Features
{
    public interface IFeature { }
}
