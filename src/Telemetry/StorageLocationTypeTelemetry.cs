/*
 * Reports to telemetry the drive type behind each storage location a scan uses. When a scan
 * starts, it reports the case path, then the acquire-image path if any acquire-imaging definitions
 * exist, then the evidence location of every plain and encrypted search definition. When a scan
 * completes, it reports the acquire-image path again if the dynamic imager had at least one
 * source.
 */
using Zaldaro.Analytics;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Utilities.Helpers;
using System.Linq;

namespace Zaldaro.Engine.Common.Telemetry
{

    internal sealed class StorageLocationTypeTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public StorageLocationTypeTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            _telemetryManager.NotifyCaseStorageLocationType(
                DriveHelper.GetDriveTypeOfPath(e.ScanDefinition.CaseInfo.CasePath).ToString());

            if (e.ScanDefinition.AcquireImagingSearchDefinitions.Any())
            {
                _telemetryManager.NotifyAcquireImageStorageLocationType(
                    DriveHelper.GetDriveTypeOfPath(e.ScanDefinition.CaseInfo.AcquireImagePath).ToString());
            }

            foreach (var searchDefinition in e.ScanDefinition.SearchDefinitions)
            {
                // Each definition's LocationInfo must implement IRootSourceLocationInfo, or the
                // cast throws and the remaining definitions go unreported.
                ReportSearchDefinitionDriveType(searchDefinition.LocationInfo.ImagePath, ((IRootSourceLocationInfo)searchDefinition.LocationInfo).DriveLabel);
            }
            foreach (var encryptedSearchDefinition in e.ScanDefinition.EncryptedSearchDefinitions)
            {
                ReportSearchDefinitionDriveType(encryptedSearchDefinition.LocationInfo.ImagePath, ((IRootSourceLocationInfo)encryptedSearchDefinition.LocationInfo).DriveLabel);
            }
        }

        public override void OnScanCompleted(object sender, IScanCompletedEventArgs e)
        {
            // Independent of what OnScanStarting reported, so the acquire-image type can be sent
            // at both events.
            if (e.SearchApplicationConfig.DynamicImager.NumberOfSources > 0)
            {
                _telemetryManager?.NotifyAcquireImageStorageLocationType(
                DriveHelper.GetDriveTypeOfPath(e.ScanDefinition.CaseInfo.AcquireImagePath).ToString());
            }
        }

        private void ReportSearchDefinitionDriveType(string imagePath, string driveLabel)
        {
            // Without an image path the evidence is treated as a mounted drive: a label of E
            // becomes the root path E:\ and that root's drive type is reported.
            if (string.IsNullOrEmpty(imagePath))
            {
                var searchDefinitionMountedLetter = $"{driveLabel}:\\";
                _telemetryManager?.NotifyEvidenceStorageLocationType(
                    DriveHelper.GetDriveTypeOfPath(searchDefinitionMountedLetter).ToString());
            }
            else
            {
                _telemetryManager?.NotifyEvidenceStorageLocationType(
                    DriveHelper.GetDriveTypeOfPath(imagePath).ToString());
            }
        }
    }
}
