/*
 * Signals once per case-writing start that the tag-matching feature is in use, but only when the
 * tag file hash importer lists at least one enabled file of type HashFileType.TagFile; disabled
 * tag files or other file types send nothing.
 */
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Search;
using Zaldaro.FileHashing.Model;
using System.Linq;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class TagMatchingFilesScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        internal TagMatchingFilesScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            this._telemetryManager = telemetryManager;
        }

        public override void OnCaseWritingStarting(object sender, CaseWritingStartedEventArgs e)
        {
            var tagFileHashImporter = e.TagFileHashImporter;
            var files = tagFileHashImporter.GetFilesForType();
            var hasEnabledFiles = files.Any(f => f.Type == HashFileType.TagFile && f.Enabled);
            if (hasEnabledFiles)
            {
                this._telemetryManager.NotifyTagMatchingFilesFeatureUsed();
            }
        }
    }
}
