// Stand-in for Zaldaro.Engine.Features.Volatility.IVolatilityFeatureFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Features.Api.Memory;
using Zaldaro.Volatility.Models;

namespace Zaldaro.Engine.Features.Volatility
{
    public interface IVolatilityFeatureFactory
    {
        IVolatilityFeature MakeFeature(IMemoryProfile profile, int numberOfResolutions, int pluginTimeoutSeconds);
    }
}
