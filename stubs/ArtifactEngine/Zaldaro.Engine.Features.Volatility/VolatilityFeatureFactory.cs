// Stand-in for Zaldaro.Engine.Features.Volatility.VolatilityFeatureFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Features.Api.Memory;
using Zaldaro.Volatility.Models;

namespace Zaldaro.Engine.Features.Volatility
{
    public class VolatilityFeatureFactory : IVolatilityFeatureFactory
    {
        public IVolatilityFeature MakeFeature(IMemoryProfile profile, int numberOfResolutions, int pluginTimeoutSeconds)
        {
            return new VolatilityFeature(profile, numberOfResolutions, pluginTimeoutSeconds);
        }
    }
}
