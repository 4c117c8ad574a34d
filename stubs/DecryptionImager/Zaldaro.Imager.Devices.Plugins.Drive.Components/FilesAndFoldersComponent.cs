// Stand-in for Zaldaro.Imager.Devices.Plugins.Drive.Components.FilesAndFoldersComponent, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Imager.Devices.Plugins.Drive.Components
{
    /// <summary>
    /// Files and folders of a device, as paths relative to its root, to image instead of the whole device.
    /// </summary>
    public sealed class FilesAndFoldersComponent : IDeviceComponent
    {
        public FilesAndFoldersComponent(IEnumerable<string> files, IEnumerable<string> folders)
        {
            Files = (files ?? Enumerable.Empty<string>()).ToList();
            Folders = (folders ?? Enumerable.Empty<string>()).ToList();
        }

        public IReadOnlyList<string> Files { get; }

        public IReadOnlyList<string> Folders { get; }
    }
}
