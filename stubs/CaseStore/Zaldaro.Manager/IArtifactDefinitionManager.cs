// Stand-in for Zaldaro.Manager.IArtifactDefinitionManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IArtifactDefinitionManager { }
}
