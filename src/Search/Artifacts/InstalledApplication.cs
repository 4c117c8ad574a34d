/*
 * A telemetry record for one installed application reported by an artifact. Its five text
 * properties become a statistics dictionary in which any null value is reported as "Unknown", and
 * each record counts as one hit.
 */
using System.Collections.Generic;
using Zaldaro.Analytics;
using Zaldaro.Analytics.GoogleAnalytics.Telemetry;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    public sealed class InstalledApplication : IArtifactSpecificTelemetry
    {
        /// <summary>
        /// The default value to be used if we can't determine a value.
        /// </summary>
        public static readonly string DefaultValue = "Unknown";

        public InstalledApplication(string platform, string artifact, string name, string  version, string packagename)
        {
            this.Platform = platform;
            this.Artifact = artifact;
            this.Name = name;
            this.Version = version;
            this.PackageName = packagename;
        }

        public string Platform { get; set; }

        public string Artifact { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string PackageName { get; set; }

        public IDictionary<string, object> GetTelemetryStatistics()
        {
            // A new dictionary is built on each call. Its keys are the names of the
            // ArtifactDimensions values.
            var statistics = new Dictionary<string, object>();

            statistics[ArtifactDimensions.Platform.ToString()] = this.Platform ?? DefaultValue;
            statistics[ArtifactDimensions.Artifact.ToString()] = this.Artifact ?? DefaultValue;
            statistics[ArtifactDimensions.AppName.ToString()] = this.Name ?? DefaultValue;
            statistics[ArtifactDimensions.AppVersion.ToString()] = this.Version ?? DefaultValue;
            statistics[ArtifactDimensions.AppPackage.ToString()] = this.PackageName ?? DefaultValue;

            // Each record contributes exactly 1 to "Total Hits".
            statistics["Total Hits"] = 1;

            return statistics;
        }
    }
}
