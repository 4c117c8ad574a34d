/*
 * At scan completion, sends one artifact-hit notification per artifact result to the artifacts
 * telemetry manager, with parsed, carved and total counts. The constructor looks up a feature in
 * the feature manager; when it is enabled, its configuration lists application and group IDs whose
 * hits are left out. The two filter sets are filled once and afterwards only read by
 * OnScanCompleted. A failure while reporting one result is sent as an exception notification, and
 * the loop moves on to the next result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Zaldaro.Analytics;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Features;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class ScanCompletedScanArtifactsTelemetry : ScanTelemetryMetricBase
    {
        /// <summary>
        /// Label sent along with exceptions reported from the hit loop.
        /// </summary>
        private const string TelemetryAction = "Sending Telemetry";
        /// <summary>
        /// Configuration keys whose values are semicolon-separated GUID lists for the group and
        /// application filters.
        /// </summary>
        private const string Groups = "groups";
        private const string Applications = "applications";
        /// <summary>
        /// Identifies the feature whose configuration supplies both filters.
        /// </summary>
        private static readonly Guid FilterFeature = Guid.Parse("{c2bfb92a-60e5-4bf5-9e6a-54b6553a6e57}");

        private readonly IArtifactsTelemetryManager _telemetryManager;
        /// <summary>
        /// Application IDs whose hits are skipped; empty unless the filter feature is enabled.
        /// </summary>
        private readonly ISet<Guid> _artifactApplicationsToFilter;
        private readonly ISet<Guid> _artifactGroupsToFilter;

        /// <summary>
        /// Convenience constructor that builds its own feature manager from a new factory.
        /// </summary>
        public ScanCompletedScanArtifactsTelemetry(IArtifactsTelemetryManager telemetryManager) : this(telemetryManager, new FeatureManagerFactory().Create())
        {
        }

        public ScanCompletedScanArtifactsTelemetry(IArtifactsTelemetryManager telemetryManager, IFeatureManager featureManager)
        {
            _telemetryManager = telemetryManager;

            // Opened only if not already open, and before the feature lookup that follows.
            if (!featureManager.IsOpen)
            {
                featureManager.Open();
            }

            _artifactApplicationsToFilter = new HashSet<Guid>();
            _artifactGroupsToFilter = new HashSet<Guid>();

            // A missing or disabled feature leaves both filter sets empty, so every hit is
            // reported.
            var feature = featureManager[FilterFeature];
            if (feature != null && feature.Enabled)
            {
                var configuration = feature.Configuration;

                PopulateFilter(configuration, Applications, _artifactApplicationsToFilter);
                PopulateFilter(configuration, Groups, _artifactGroupsToFilter);
            }
        }

        public override void OnScanCompleted(object a, IScanCompletedEventArgs e)
        {
            if (e?.ArtifactHits?.Hits == null)
            {
                return;
            }

            // Hits are nested per platform, then per artifact, then per result key, and each
            // result carries parsed and carved counts.
            foreach (var platformAndArtifactResults in e.ArtifactHits.Hits)
            {
                string platform = platformAndArtifactResults.Key.Platform;
                foreach (var keyValuePair in platformAndArtifactResults.Value)
                {
                    IArtifact artifact = keyValuePair.Key.Artifact;
                    foreach (var artifactResult in keyValuePair.Value.ArtifactResults)
                    {
                        // The try sits inside the innermost loop, so one bad result loses only its
                        // own notification.
                        try
                        {
                            IArtifactApplication artifactApplication = artifact.Application;
                            if (artifactApplication != null)
                            {
                                if (_artifactApplicationsToFilter.Contains(artifactApplication.ArtifactApplicationId.Id))
                                {
                                    // continue inside the try moves on to the next result; because
                                    // the artifact is the same, all of its results are skipped the
                                    // same way.
                                    continue;
                                }
                            }

                            // The descriptor's group takes priority; the application's group is
                            // the fallback when the descriptor or its group is null.
                            IArtifactGroup group = artifact.Descriptor?.Group ?? artifactApplication?.Group;

                            if (group != null && _artifactGroupsToFilter.Contains(group.Id))
                            {
                                continue;
                            }

                            string applicationName = artifactApplication?.ApplicationName.FriendlyValue;
                            string artifactName = artifact.Descriptor?.Name.FriendlyValue;
                            // A key equal to ArtifactResultsValue.NullKey becomes null, so no type
                            // name is sent for that result.
                            Type customArtifactType = artifactResult.Key == ArtifactResultsValue.NullKey
                                ? null
                                : artifactResult.Key;
                            string groupDescription = group?.Description.FriendlyValue;
                            uint parsed = artifactResult.Value.Parsed;
                            uint carved = artifactResult.Value.Carved;

                            // The total is parsed plus carved; for example, 5 parsed and 2 carved
                            // send 7, 5 and 2.
                            _telemetryManager.NotifyArtifactHits(platform,
                                applicationName,
                                artifactName,
                                groupDescription,
                                customArtifactType?.FullName,
                                parsed + carved,
                                parsed,
                                carved);
                        }
                        catch (Exception ex)
                        {
                            // A failure while reporting the exception itself is swallowed so the
                            // loop keeps going.
                            try
                            {
                                _telemetryManager.NotifyException(ex, TelemetryAction);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the config value on semicolons, trims each piece and parses it as a GUID,
        /// skipping blank pieces such as the empty one after a trailing semicolon. Duplicates
        /// collapse in the set. A missing key leaves the set unchanged, and a piece that is not a
        /// GUID makes Guid.Parse throw out of the constructor.
        /// </summary>
        private void PopulateFilter(IDictionary<string, string> config, string key, ISet<Guid> filter)
        {
            if (config.TryGetValue(key, out string groupValue))
            {
                var groupStrings = groupValue.Split(';');
                foreach (var s in groupStrings)
                {
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        filter.Add(Guid.Parse(s.Trim()));
                    }
                }
            }
        }
    }
}
