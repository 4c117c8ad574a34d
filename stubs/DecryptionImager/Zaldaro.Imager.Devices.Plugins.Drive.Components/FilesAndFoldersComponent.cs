// Stand-in for Zaldaro.Imager.Devices.Plugins.Drive.Components.FilesAndFoldersComponent, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Devices.Plugins.Drive.Components
{
    public class FilesAndFoldersComponent { }
}
