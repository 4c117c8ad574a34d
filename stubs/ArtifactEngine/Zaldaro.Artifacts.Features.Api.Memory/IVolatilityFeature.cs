// Stand-in for Zaldaro.Artifacts.Features.Api.Memory.IVolatilityFeature, from an assembly that cannot be had here.
// The memory feature with progress events per plugin run.
using System;

namespace Zaldaro.Artifacts.Features.Api.Memory
{
    public interface IVolatilityFeature : IMemoryFeature
    {
        event EventHandler<VolatilityInstanceEventArgs> OnStarted;

        event EventHandler<VolatilityInstanceEventArgs> OnDone;
    }
}
