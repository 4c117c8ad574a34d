/*
 * Prepares and reports on case output. It sets up the output folder for a scan, logs disk space,
 * search, drive and system information, and raises SearchSetupFailed.
 */
using System;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Settings;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Manager;

namespace Zaldaro.Engine.Common.Case
{
    public interface ICaseOutputManager
    {
        event EventHandler<SearchSetupFailedEventArgs> SearchSetupFailed;
        string SetupAndGetCaseOutputFolder(IScanDefinition scanDefinition);
        /// <summary>
        /// outFolder is passed by ref, so the implementation can replace the caller's path. The
        /// bool reports whether setup succeeded.
        /// </summary>
        bool TrySetupOutputFolders(ref string outFolder, bool allowAppend);
        void LogAvailableDiskSpace(string outputFolder, string tempFolder);
        void LogSearchInformation();
        void LogDriveLocationInfo(ICascadingSettingsManager settingsManager, string tempFilePath);
        void LogSystemInformation();
    }
}
