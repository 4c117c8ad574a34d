// Stand-in for Zaldaro.Engine.Features.Volatility.IVolatilityFeatureFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.Volatility
{
    public interface IVolatilityFeatureFactory { }
}
