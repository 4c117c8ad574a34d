/*
 * Reports which artifact applications a scan includes on each platform when the scan starts. For
 * every platform entry in the scan's artifact selection, the artifacts are reduced to their
 * distinct applications. The nested comparer compares them by ArtifactApplicationId, and each
 * application is reported once with the platform name and the application's friendly name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Analytics;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class ArtifactSelectionScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public ArtifactSelectionScanTelemetry(IEngineTelemetryManager telemetryManager)            
        {
            _telemetryManager = telemetryManager;            
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            foreach (var item in e.ScanDefinition.ArtifactSelection)
            {
                var platform = item.Key.ToString();
                // Several artifacts can share one application, and Distinct with
                // ApplicationComparer collapses them, so an application with three artifacts on
                // one platform yields one event, not three.
                var artifactList = item.Value.Select((IArtifact a) => a.Application).Distinct(new ApplicationComparer()).ToList();

                foreach (var artifactApplication in artifactList)
                {
                    _telemetryManager?.NotifyArtifactApplicationUsed(platform, artifactApplication.ApplicationName.FriendlyValue);
                }
            }
        }

        class ApplicationComparer : IEqualityComparer<IArtifactApplication>
        {
            public bool Equals(IArtifactApplication x, IArtifactApplication y)
            {
                // Two nulls are equal and a null never equals a non-null, so the id is only read
                // from non-null instances.
                if (x is null || y is null)
                {
                    return ReferenceEquals(x, y);
                }

                return x.ArtifactApplicationId.Equals(y.ArtifactApplicationId);
            }

            public int GetHashCode(IArtifactApplication obj)
            {
                return obj.ArtifactApplicationId.GetHashCode();
            }
        }
    }
}
