/*
 * When a scan completes, sends the engine telemetry manager a summary: the number of selected
 * artifacts, a count of sources, the list of platform:type search pairs and the scan's elapsed
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class ScanCompletedScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public ScanCompletedScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanCompleted(object sender, IScanCompletedEventArgs e)
        {
            IScanDefinition scanDefinition = e.ScanDefinition;
            // Adds up the sizes of every list in the artifact selection.
            var totalArtifacts = scanDefinition.ArtifactSelection.Sum(p => p.Value.Count);
            // Each entry joins a definition's platform and type with a colon.
            List<string> searchTypes = scanDefinition.SearchDefinitions.Select(def => $"{def.Platform}:{def.SearchDefinitionType}").ToList();
            // Search definitions that share an evidence number count once; three definitions over
            // two evidence numbers give 2.
            var filesystemCount = scanDefinition.SearchDefinitions.Select<ISearchDefinition, string>(searchDef => searchDef.LocationInfo.EvidenceNumber).Distinct().Count();
            var dynamicAppFinderCount = e.SearchApplicationConfig.DynamicImager.NumberOfSources;
            int mobileEncryptedCounts = scanDefinition.EncryptedSearchDefinitions.Count();
            int acquireImagingCount = scanDefinition.AcquireImagingSearchDefinitions.Count();
            // Dynamic imager sources, encrypted definitions and acquire-imaging definitions are
            // added without removing duplicates: with 2 evidence numbers plus 1, 1 and 0, the
            // count is 4.
            filesystemCount += dynamicAppFinderCount;
            filesystemCount += mobileEncryptedCounts;
            filesystemCount += acquireImagingCount; // Note - each search definition represents a good source of finding, so this should reflect the total count of source being imported into this engine.
            // Elapsed time is the end time minus the start time from the completion details.
            var time = e.ScanCompleteDetails.EndTime.Subtract(e.ScanCompleteDetails.StartTime);
            _telemetryManager?.NotifySearchFinished(totalArtifacts, filesystemCount, searchTypes, time);
        }
    }
}
