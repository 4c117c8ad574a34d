// Stand-in for Zaldaro.Manager.ICaseQuerier, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ICaseQuerier { }
}
