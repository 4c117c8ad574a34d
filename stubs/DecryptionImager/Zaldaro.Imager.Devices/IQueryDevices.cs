// Stand-in for Zaldaro.Imager.Devices.IQueryDevices, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Threading.Tasks;

namespace Zaldaro.Imager.Devices
{
    /// <summary>
    /// Lists the devices that can be imaged.
    /// </summary>
    public interface IQueryDevices
    {
        IEnumerable<IDevice> GetDevices(ICancellationToken cancellationToken);
    }
}
