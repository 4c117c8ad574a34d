// Stand-in for Zaldaro.Imager.Imaging.DeviceImagerInfo, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// The names of a device imager.
    /// </summary>
    public sealed class DeviceImagerInfo : IDeviceImagerInfo
    {
        public DeviceImagerInfo(string shortName, string name)
        {
            ShortName = shortName;
            Name = name;
        }

        public string ShortName { get; }

        public string Name { get; }
    }
}
