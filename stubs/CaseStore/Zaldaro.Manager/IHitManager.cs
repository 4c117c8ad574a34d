// Stand-in for Zaldaro.Manager.IHitManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IHitManager { }
}
