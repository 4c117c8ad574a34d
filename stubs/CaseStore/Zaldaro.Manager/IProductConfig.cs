// Stand-in for Zaldaro.Manager.IProductConfig, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IProductConfig { }
}
