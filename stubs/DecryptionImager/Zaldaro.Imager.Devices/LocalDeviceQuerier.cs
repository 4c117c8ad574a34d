// Stand-in for Zaldaro.Imager.Devices.LocalDeviceQuerier, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;
using Zaldaro.Threading.Tasks;

namespace Zaldaro.Imager.Devices
{
    /// <summary>
    /// Lists the given files and folders of this machine that exist, or, given none, the ready
    /// drives (mount points) of this machine.
    /// </summary>
    public sealed class LocalDeviceQuerier : IQueryDevices
    {
        private readonly IReadOnlyList<string> _paths;

        public LocalDeviceQuerier()
            : this(null)
        {
        }

        public LocalDeviceQuerier(IEnumerable<string> paths)
        {
            _paths = paths?.ToList();
        }

        public IEnumerable<IDevice> GetDevices(ICancellationToken cancellationToken)
        {
            var paths = _paths ?? DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.RootDirectory.FullName).ToList();
            foreach (var path in paths)
            {
                if ((cancellationToken as CancellationTokenWrapper)?.IsCancellationRequested == true)
                    yield break;
                if (File.Exists(path) || Directory.Exists(path))
                    yield return new LocalDevice(path);
            }
        }
    }
}
