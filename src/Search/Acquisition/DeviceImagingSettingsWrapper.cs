/*
 * Adapts the imager's device imaging settings to the search engine's settings interface by reading
 * through to the wrapped object on each property access. Compression is exposed as its string
 * form, and the backup password is exposed as ImagePassword.
 */
using Zaldaro.Imager.Imaging.Settings;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
    public sealed class DeviceImagingSettingsWrapper : ISearchEngineDeviceImagingSettings
    {
        private readonly IDeviceImagingSettings _deviceImagingSettings;

        public DeviceImagingSettingsWrapper(IDeviceImagingSettings deviceImagingSettings)
        {
            _deviceImagingSettings = deviceImagingSettings;
        }

        public bool CleanupDeviceAfterImaging => _deviceImagingSettings.CleanupDeviceAfterImaging;

        public bool ImageHashingEnabled => _deviceImagingSettings.ImageHashingEnabled;

        public bool ImageSegmentationEnabled => _deviceImagingSettings.ImageSegmentationEnabled;

        public long ImageSegmentationSize => _deviceImagingSettings.ImageSegmentationSize;

        public string Compression => _deviceImagingSettings.Compression.ToString();

        public string ImagePassword => _deviceImagingSettings.BackupPassword;
    }
}
