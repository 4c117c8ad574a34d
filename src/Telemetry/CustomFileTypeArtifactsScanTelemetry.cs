/*
 * At scan start, reports each custom file type artifact selected in the scan to the engine
 * telemetry manager, once per distinct pair of application name and supported operations. The
 * selection's artifact lists are flattened and filtered to custom file type artifacts whose
 * application has a name. Each remaining artifact's operations are joined into a string such as
 * "Parsing, Carving" before the duplicate check.
 */
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Analytics;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Contracts;
using Zaldaro.Engine.Artifacts.CustomFileTypeArtifacts;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal class CustomFileTypeArtifactsScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public CustomFileTypeArtifactsScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            Contract.RequireNotNull(telemetryManager, nameof(telemetryManager));
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            var artifacts =
                from artifactList in e.ScanDefinition.ArtifactSelection.Select(a => a.Value)
                from artifact in artifactList
                select artifact;

            // Holds the keys already sent during this call so repeats are skipped; it is local, so
            // nothing carries over between scans.
            var reported = new HashSet<string>();

            var customArtifacts =
                from artifact in artifacts.Where(a => a is ICustomFileTypeArtifact && a.Application.ApplicationName != null)
                select artifact as ICustomFileTypeArtifact;

            foreach (var artifact in customArtifacts)
            {
                // Stays empty when the artifact supports neither operation, which makes the
                // operations string empty too.
                List<string> operationsSelected = new List<string>();
                if (artifact.SupportsParsing)
                {
                    operationsSelected.Add("Parsing");
                }

                if (artifact.SupportsCarving)
                {
                    operationsSelected.Add("Carving");
                }

                var operationsString = string.Join(", ", operationsSelected);

                // Name and operations are joined with no separator, so an application named X that
                // supports only parsing gets the key "XParsing".
                var uniqueKey = artifact.Application.ApplicationName.FriendlyValue + operationsString;

                // HashSet.Add returns false for a key already seen, so a second artifact with the
                // same application and operations sends nothing.
                if (reported.Add(uniqueKey))
                {
                    _telemetryManager?.NotifyCustomFileTypeArtifact(artifact.Application.ApplicationName.FriendlyValue, artifact.Application.Group.Description.FriendlyValue, operationsString);
                }
            }
        }
    }
}
