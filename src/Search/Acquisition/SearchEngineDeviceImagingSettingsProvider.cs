/*
 * Supplies search-engine settings objects by fetching the imager's settings and wrapping them,
 * either the defaults or the settings for one device. Each read of SharedSettings and each
 * GetSettings call creates a new wrapper. Values are read through that wrapper from the underlying
 * settings when requested.
 */
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Imaging.Settings;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
    public sealed class SearchEngineDeviceImagingSettingsProvider : ISearchEngineDeviceImagingSettingsProvider
    {
        private readonly IDeviceImagingSettingsProvider _deviceImagingSettingsProvider;

        public SearchEngineDeviceImagingSettingsProvider(IDeviceImagingSettingsProvider deviceImagingSettingsProvider)
        {
            _deviceImagingSettingsProvider = deviceImagingSettingsProvider;
        }

        public ISearchEngineDeviceImagingSettings SharedSettings => Wrap(_deviceImagingSettingsProvider.DefaultSettings);

        public ISearchEngineDeviceImagingSettings GetSettings(IDevice device)
        {
            return Wrap(_deviceImagingSettingsProvider.GetSettings(device));
        }

        private ISearchEngineDeviceImagingSettings Wrap(IDeviceImagingSettings deviceImagingSettings)
        {
            return new DeviceImagingSettingsWrapper(deviceImagingSettings);
        }
    }
}
