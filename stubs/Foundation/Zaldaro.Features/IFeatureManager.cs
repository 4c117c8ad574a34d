// Stand-in for Zaldaro.Features.IFeatureManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Features
{
    public interface IFeatureManager { }
}
