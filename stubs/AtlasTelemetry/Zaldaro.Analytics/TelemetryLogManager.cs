// Stand-in for the telemetry service of Zaldaro.Analytics: each notification becomes one line in a local
// telemetry log file (by default telemetry.log in the current directory); nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Zaldaro.Analytics
{
    /// <summary>
    /// Writes "&lt;UTC time&gt;\t&lt;notification&gt;\t&lt;name=value&gt;..." lines to the log file, one per
    /// notification. Values are escaped so that a line never breaks.
    /// </summary>
    public class TelemetryLogManager : IEngineTelemetryManager, IArtifactsTelemetryManager, IGraykeyVerakeyTelemetryManager, IYaraTelemetryManager
    {
        public const string DefaultFileName = "telemetry.log";

        private static readonly object FileLock = new object();

        public TelemetryLogManager()
            : this(Path.Combine(Directory.GetCurrentDirectory(), DefaultFileName))
        {
        }

        public TelemetryLogManager(string logFilePath)
        {
            if (string.IsNullOrWhiteSpace(logFilePath))
            {
                throw new ArgumentException("A telemetry log path is needed.", nameof(logFilePath));
            }

            LogFilePath = Path.GetFullPath(logFilePath);
        }

        /// <summary>The file the notifications go to.</summary>
        public string LogFilePath { get; }

        public void NotifyAtlasError(string operation, string error) => Write(nameof(NotifyAtlasError), ("operation", operation), ("error", error));

        public void NotifyValidLicenseLost(string licenseSources) => Write(nameof(NotifyValidLicenseLost), ("licenseSources", licenseSources));

        public void NotifyAttachmentIssue(string artifactName, string hunterType) => Write(nameof(NotifyAttachmentIssue), ("artifact", artifactName), ("hunterType", hunterType));

        public void NotifyProblem(string source, string errorGroup, string reason, string exception, string details) =>
            Write(nameof(NotifyProblem), ("source", source), ("errorGroup", errorGroup), ("reason", reason), ("exception", exception), ("details", details));

        public void NotifyException(Exception exception, bool isFatal) =>
            Write(nameof(NotifyException), ("exception", exception?.GetType().FullName), ("message", exception?.Message), ("fatal", isFatal));

        public void NotifyVolatilityImageProfileUsed(string profileName) => Write(nameof(NotifyVolatilityImageProfileUsed), ("profile", profileName));

        public void NotifyVolatilitySearch() => Write(nameof(NotifyVolatilitySearch));

        public void NotifyArtifactProfileUsed() => Write(nameof(NotifyArtifactProfileUsed));

        public void NotifyArtifactApplicationUsed(string platform, string applicationName) => Write(nameof(NotifyArtifactApplicationUsed), ("platform", platform), ("application", applicationName));

        public void NotifyNewCaseCreated() => Write(nameof(NotifyNewCaseCreated));

        public void NotifyEvidenceAppendedToCase() => Write(nameof(NotifyEvidenceAppendedToCase));

        public void NotifyCaseType(string caseType) => Write(nameof(NotifyCaseType), ("caseType", caseType));

        public void NotifyCustomFileTypeArtifact(string applicationName, string groupDescription, string operations) =>
            Write(nameof(NotifyCustomFileTypeArtifact), ("application", applicationName), ("group", groupDescription), ("operations", operations));

        public void NotifyDafEnabled() => Write(nameof(NotifyDafEnabled));

        public void NotifyFileHashingEnabled(string hashType) => Write(nameof(NotifyFileHashingEnabled), ("hashType", hashType));

        public void NotifyKeywordSearchTypeUsed(string keywordSearchType) => Write(nameof(NotifyKeywordSearchTypeUsed), ("keywordSearchType", keywordSearchType));

        public void NotifyAmountOfRam(int gigabytes) => Write(nameof(NotifyAmountOfRam), ("gigabytes", gigabytes));

        public void NotifyComputerManufacturer(string manufacturer, string model) => Write(nameof(NotifyComputerManufacturer), ("manufacturer", manufacturer), ("model", model));

        public void NotifyProcessorName(string processorName) => Write(nameof(NotifyProcessorName), ("processor", processorName));

        public void NotifyNumberOfLogicalProcessors(int count) => Write(nameof(NotifyNumberOfLogicalProcessors), ("count", count));

        public void NotifyGpuMake(string gpu) => Write(nameof(NotifyGpuMake), ("gpu", gpu));

        public void NotifyOsVersion(string osVersion) => Write(nameof(NotifyOsVersion), ("osVersion", osVersion));

        public void NotifyPictureCategorizationEnabled() => Write(nameof(NotifyPictureCategorizationEnabled));

        public void NotifyNestedContainerSearchDepth(bool searchingArchives, uint maxDepth) =>
            Write(nameof(NotifyNestedContainerSearchDepth), ("searchingArchives", searchingArchives), ("maxDepth", maxDepth));

        public void NotifySearchingMobileBackups(bool searchingMobileBackups) => Write(nameof(NotifySearchingMobileBackups), ("searchingMobileBackups", searchingMobileBackups));

        public void NotifyIgnoreNonRelevantFilesFeatureUsed() => Write(nameof(NotifyIgnoreNonRelevantFilesFeatureUsed));

        public void NotifyPhotoDnaEnabled() => Write(nameof(NotifyPhotoDnaEnabled));

        public void NotifySearchFinished(int totalArtifacts, int sourceCount, List<string> searchTypes, TimeSpan duration) =>
            Write(nameof(NotifySearchFinished), ("totalArtifacts", totalArtifacts), ("sources", sourceCount),
                ("searchTypes", string.Join(",", searchTypes ?? new List<string>())), ("duration", duration));

        public void NotifySearchLevelUsed(string platform, string searchLevel) => Write(nameof(NotifySearchLevelUsed), ("platform", platform), ("searchLevel", searchLevel));

        public void NotifyCaseStorageLocationType(string driveType) => Write(nameof(NotifyCaseStorageLocationType), ("driveType", driveType));

        public void NotifyAcquireImageStorageLocationType(string driveType) => Write(nameof(NotifyAcquireImageStorageLocationType), ("driveType", driveType));

        public void NotifyEvidenceStorageLocationType(string driveType) => Write(nameof(NotifyEvidenceStorageLocationType), ("driveType", driveType));

        public void NotifyTagMatchingFilesFeatureUsed() => Write(nameof(NotifyTagMatchingFilesFeatureUsed));

        public void NotifyInstalledApplications(IArtifactSpecificTelemetry installedApplication)
        {
            var statistics = installedApplication?.GetTelemetryStatistics() ?? new Dictionary<string, object>();
            Write(nameof(NotifyInstalledApplications), statistics.Select(kv => (kv.Key, kv.Value)).ToArray());
        }

        public void NotifyArtifactHits(string platform, string applicationName, string artifactName, string groupDescription,
            string customArtifactType, uint total, uint parsed, uint carved) =>
            Write(nameof(NotifyArtifactHits), ("platform", platform), ("application", applicationName), ("artifact", artifactName), ("group", groupDescription),
                ("customArtifactType", customArtifactType), ("total", total), ("parsed", parsed), ("carved", carved));

        public void NotifyException(Exception exception, string action) =>
            Write(nameof(NotifyException), ("exception", exception?.GetType().FullName), ("message", exception?.Message), ("action", action));

        public void NotifyScanComplete() => Write(nameof(NotifyScanComplete));

        private void Write(string notification, params (string Name, object Value)[] values)
        {
            var line = new StringBuilder();
            line.Append(DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
            line.Append('\t').Append(notification);
            foreach (var (name, value) in values)
            {
                line.Append('\t').Append(name).Append('=').Append(Escape(value));
            }

            lock (FileLock)
            {
                var folder = Path.GetDirectoryName(LogFilePath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                File.AppendAllText(LogFilePath, line.Append(Environment.NewLine).ToString(), Encoding.UTF8);
            }
        }

        private static string Escape(object value)
        {
            if (value == null)
            {
                return "(null)";
            }

            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }
}
