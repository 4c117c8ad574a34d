// Stand-in for Zaldaro.Manager.IManagerProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IManagerProvider { }
}
