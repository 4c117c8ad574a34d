/*
 * Builds the scan telemetry registrar, choosing its metrics by whether telemetry is enabled and
 * which managers are supplied. With telemetry disabled, the registrar gets no metrics at all.
 * Otherwise a fixed list of engine-manager metrics is created, the two artifact metrics are added
 * only when an artifacts manager is given, and the dedicated completion metric only when its
 * manager is given.
 */
using System.Collections.Generic;
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Telemetry
{
    public sealed class ScanTelemetryMetricRegistrarFactory
    {
        /// <summary>
        /// Set at construction, and every Create call on this factory follows it.
        /// </summary>
        private readonly bool _telemetryEnabled;

        public ScanTelemetryMetricRegistrarFactory(bool telemetryEnabled)
        {
            _telemetryEnabled = telemetryEnabled;
        }

        /// <summary>
        /// Shorthand that passes null for both optional managers, which leaves out the artifact
        /// metrics and the dedicated completion metric.
        /// </summary>
        public IScanTelemetryMetricRegistrar Create(IEngineTelemetryManager telemetryManager, ILogger logger)
        {
            return Create(telemetryManager, null, null, logger);
        }

        public IScanTelemetryMetricRegistrar Create(IEngineTelemetryManager telemetryManager, IArtifactsTelemetryManager artTelemetryManager, IGraykeyVerakeyTelemetryManager graykeyVerakeyTelemetryManager, ILogger logger)
        {
            // Checked first, so with telemetry off no metric is constructed and none of the
            // managers are used.
            if (!_telemetryEnabled)
            {
                return CreateEmpty();
            }

            // The order of this list is the order in which the registrar calls each metric for
            // every event.
            List<IScanTelemetryMetric> scanTelemetries = new List<IScanTelemetryMetric>
            {
                new CaseCreationScanTelemetry(telemetryManager),
                new KeywordsScanTelemetry(telemetryManager),
                new ScanCompletedScanTelemetry(telemetryManager),
                new FileHashingScanTelemetry(telemetryManager),
                new NonRelevantFilesScanTelemetry(telemetryManager),
                new MediaCategorizationScanTelemetry(telemetryManager),
                new ArtifactProfileScanTelemetry(telemetryManager),
                new PhotoDnaScanTelemetry(telemetryManager),
                new SearchLevelScanTelemetry(telemetryManager),
                new MachineStatsScanTelemetry(telemetryManager, new MachineInfoFactory(logger)),
                new DynamicAppFinderScanTelemetry(telemetryManager),
                new TagMatchingFilesScanTelemetry(telemetryManager),
                new StorageLocationTypeTelemetry(telemetryManager), 
                new ArtifactSelectionScanTelemetry(telemetryManager),
                new NestedContainersTelemetry(telemetryManager),
                new CaseTypeSelectionScanTelemetry(telemetryManager),
                new CustomFileTypeArtifactsScanTelemetry(telemetryManager)
            };

            // Both artifact metrics share the artifacts manager and are appended after the engine
            // metrics.
            if (artTelemetryManager != null)
            {
                scanTelemetries.Add(new ScanCompletedScanArtifactsTelemetry(artTelemetryManager));
                scanTelemetries.Add(new InstalledApplicationsTelemetryMetric(artTelemetryManager));
            }

            if (graykeyVerakeyTelemetryManager != null)
            {
                scanTelemetries.Add(new GraykeyVerakeyScanTelemetry(graykeyVerakeyTelemetryManager));
            }

            return new ScanTelemetryMetricRegistrar(scanTelemetries);
        }

        private IScanTelemetryMetricRegistrar CreateEmpty()
        {
            // An empty array still meets the registrar's non-null requirement.
            return new ScanTelemetryMetricRegistrar(new IScanTelemetryMetric[0]);
        }
    }
}
