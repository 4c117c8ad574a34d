// Stand-in for Zaldaro.Features.AppConfig.IArtifactGroup, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Features.AppConfig
{
    public interface IArtifactGroup { }
}
