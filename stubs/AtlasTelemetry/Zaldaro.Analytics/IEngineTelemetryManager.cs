// Stand-in for Zaldaro.Analytics.IEngineTelemetryManager, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Analytics
{
    /// <summary>The engine's telemetry notifications.</summary>
    public interface IEngineTelemetryManager
    {
        void NotifyAtlasError(string operation, string error);

        void NotifyValidLicenseLost(string licenseSources);

        void NotifyAttachmentIssue(string artifactName, string hunterType);

        void NotifyProblem(string source, string errorGroup, string reason, string exception, string details);

        void NotifyException(Exception exception, bool isFatal);

        void NotifyVolatilityImageProfileUsed(string profileName);

        void NotifyVolatilitySearch();

        void NotifyArtifactProfileUsed();

        void NotifyArtifactApplicationUsed(string platform, string applicationName);

        void NotifyNewCaseCreated();

        void NotifyEvidenceAppendedToCase();

        void NotifyCaseType(string caseType);

        void NotifyCustomFileTypeArtifact(string applicationName, string groupDescription, string operations);

        void NotifyDafEnabled();

        void NotifyFileHashingEnabled(string hashType);

        void NotifyKeywordSearchTypeUsed(string keywordSearchType);

        void NotifyAmountOfRam(int gigabytes);

        void NotifyComputerManufacturer(string manufacturer, string model);

        void NotifyProcessorName(string processorName);

        void NotifyNumberOfLogicalProcessors(int count);

        void NotifyGpuMake(string gpu);

        void NotifyOsVersion(string osVersion);

        void NotifyPictureCategorizationEnabled();

        void NotifyNestedContainerSearchDepth(bool searchingArchives, uint maxDepth);

        void NotifySearchingMobileBackups(bool searchingMobileBackups);

        void NotifyIgnoreNonRelevantFilesFeatureUsed();

        void NotifyPhotoDnaEnabled();

        void NotifySearchFinished(int totalArtifacts, int sourceCount, List<string> searchTypes, TimeSpan duration);

        void NotifySearchLevelUsed(string platform, string searchLevel);

        void NotifyCaseStorageLocationType(string driveType);

        void NotifyAcquireImageStorageLocationType(string driveType);

        void NotifyEvidenceStorageLocationType(string driveType);

        void NotifyTagMatchingFilesFeatureUsed();
    }
}
