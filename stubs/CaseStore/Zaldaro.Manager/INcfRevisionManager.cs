// Stand-in for Zaldaro.Manager.INcfRevisionManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface INcfRevisionManager { }
}
