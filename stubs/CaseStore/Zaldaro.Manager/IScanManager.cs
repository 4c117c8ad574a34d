// Stand-in for Zaldaro.Manager.IScanManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScanManager { }
}
