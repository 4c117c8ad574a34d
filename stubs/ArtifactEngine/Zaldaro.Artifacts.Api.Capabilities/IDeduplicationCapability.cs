// Stand-in for Zaldaro.Artifacts.Api.Capabilities.IDeduplicationCapability, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Capabilities
{
    public interface IDeduplicationCapability { }
}
