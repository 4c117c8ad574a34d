// Stand-in for Zaldaro.Artifacts.Api.Capabilities.Media.IMediaCapability, from an assembly that cannot be had here.
// Marks an artifact whose hits carry media (pictures, videos); the hit-found actions look for it among the capabilities.
using System;

namespace Zaldaro.Artifacts.Api.Capabilities.Media
{
    public interface IMediaCapability
    {
    }
}
