// Stand-in for Zaldaro.Manager.IProductConfig, from an assembly that cannot be had here.
// The product (name and version) that ran a scan.
using System;

namespace Zaldaro.Manager
{
    public interface IProductConfig
    {
        Guid ProductConfigId { get; }

        string Name { get; }

        string Version { get; }
    }
}
