// Stand-in for Zaldaro.Artifacts.Api.Capabilities.Media.IMediaCapability, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Capabilities.Media
{
    public interface IMediaCapability { }
}
