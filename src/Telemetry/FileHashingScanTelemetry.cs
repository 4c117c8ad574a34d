/*
 * When a scan starts with file hashing turned on in the application settings, reports the
 * configured hash type by name to the engine telemetry manager. With hashing off, it returns
 * before reading the hash type.
 */
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.Application.Ief.Api;
using Zaldaro.Contracts;
using Zaldaro.Data.Ief;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class FileHashingScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public FileHashingScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            var enableHashing = e.ApplicationSettings.Get<bool>(SettingsKey.ComputeFileHashes);
            if (!enableHashing)
            {
                return;
            }

            // ToString on the enum gives the member name, so telemetry receives text rather than a
            // number.
            var hashType = e.ApplicationSettings.Get<FileHashType>(SettingsKey.FileHashType).ToString();
            _telemetryManager.NotifyFileHashingEnabled(hashType);
        }
    }
}
