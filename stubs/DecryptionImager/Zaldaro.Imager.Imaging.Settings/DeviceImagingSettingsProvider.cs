// Stand-in for Zaldaro.Imager.Imaging.Settings.DeviceImagingSettingsProvider, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Imager.Devices;

namespace Zaldaro.Imager.Imaging.Settings
{
    /// <summary>
    /// Default settings, overridden per device name (path) where set.
    /// </summary>
    public sealed class DeviceImagingSettingsProvider : IDeviceImagingSettingsProvider
    {
        private readonly Dictionary<string, IDeviceImagingSettings> _perDevice = new Dictionary<string, IDeviceImagingSettings>(StringComparer.OrdinalIgnoreCase);

        public DeviceImagingSettingsProvider()
            : this(new DeviceImagingSettings())
        {
        }

        public DeviceImagingSettingsProvider(IDeviceImagingSettings defaultSettings)
        {
            DefaultSettings = defaultSettings ?? throw new ArgumentNullException(nameof(defaultSettings));
        }

        public IDeviceImagingSettings DefaultSettings { get; }

        public void SetSettings(IDevice device, IDeviceImagingSettings settings)
        {
            _perDevice[device.Name] = settings;
        }

        public IDeviceImagingSettings GetSettings(IDevice device)
        {
            return device != null && _perDevice.TryGetValue(device.Name, out var settings) ? settings : DefaultSettings;
        }
    }
}
