// Stand-in for Zaldaro.Imager.Devices.LocalDevice, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;

namespace Zaldaro.Imager.Devices
{
    /// <summary>
    /// A file or folder of this machine seen as a device.
    /// </summary>
    public sealed class LocalDevice : IDevice
    {
        public LocalDevice(string path)
            : this(path, Enumerable.Empty<IDeviceComponent>())
        {
        }

        public LocalDevice(string path, IEnumerable<IDeviceComponent> components)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("A device needs a path.", nameof(path));
            Name = path;
            Components = (components ?? Enumerable.Empty<IDeviceComponent>()).ToList();
        }

        public string Name { get; }

        public IReadOnlyCollection<IDeviceComponent> Components { get; }

        public bool IsFolder => Directory.Exists(Name);

        public bool IsFile => File.Exists(Name);

        public override string ToString() => Name;
    }
}
