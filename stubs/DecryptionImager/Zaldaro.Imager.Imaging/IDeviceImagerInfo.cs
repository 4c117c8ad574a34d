// Stand-in for Zaldaro.Imager.Imaging.IDeviceImagerInfo, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// Names a device imager ("F&amp;F" is the files-and-folders imager).
    /// </summary>
    public interface IDeviceImagerInfo
    {
        string ShortName { get; }

        string Name { get; }
    }
}
