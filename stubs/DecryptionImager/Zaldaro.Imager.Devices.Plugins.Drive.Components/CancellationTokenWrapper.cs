// Stand-in for Zaldaro.Imager.Devices.Plugins.Drive.Components.CancellationTokenWrapper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Devices.Plugins.Drive.Components
{
    public class CancellationTokenWrapper { }
}
