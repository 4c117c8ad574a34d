// Stand-in for Zaldaro.Localization.EngineStrings, from an assembly that cannot be had here.
// The typed class over EngineStrings.resx (embedded beside it): one property per key, read through ResourceManager in
// the Culture (the current UI culture when null).
using System;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace Zaldaro.Localization
{
    public class EngineStrings
    {
        /// <summary>The manifest name under which the build embeds EngineStrings.resx (RootNamespace plus folder).</summary>
        private const string ResourceName = "Zaldaro.Foundation.Zaldaro.Localization.EngineStrings";

        private const string ResourceSuffix = ".resources";

        private static ResourceManager _resourceManager;

        private EngineStrings()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    _resourceManager = new ResourceManager(FindBaseName(), typeof(EngineStrings).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>The culture the strings are read in; null means the current UI culture.</summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>Files and folders found</summary>
        public static string Files_And_Folders_Found => GetString(nameof(Files_And_Folders_Found));

        /// <summary>Files and folders processed</summary>
        public static string Files_And_Folders_Processed => GetString(nameof(Files_And_Folders_Processed));

        /// <summary>Files and folders</summary>
        public static string Files_And_Folders_Label => GetString(nameof(Files_And_Folders_Label));

        /// <summary>The hash list database could not be upgraded, and restoring it from the backup also failed. A backup of the database is kept at {0}.</summary>
        public static string HashlistDatabaseMigrationFailure_MigrationAndRestoredFailed => GetString(nameof(HashlistDatabaseMigrationFailure_MigrationAndRestoredFailed));

        /// <summary>The hash list database could not be upgraded. The database was restored from its backup.</summary>
        public static string HashlistDatabaseMigrationFailure_MigrationFailed => GetString(nameof(HashlistDatabaseMigrationFailure_MigrationFailed));

        /// <summary> For help, send the crash log {1} from the folder {0} to {2}.</summary>
        public static string HashlistDatabaseMigrationFailure_SupportMessage => GetString(nameof(HashlistDatabaseMigrationFailure_SupportMessage));

        /// <summary>Imaging failed</summary>
        public static string IEF_Acquire_Status_Image_Error => GetString(nameof(IEF_Acquire_Status_Image_Error));

        /// <summary>Imaging finished</summary>
        public static string IEF_Acquire_Status_Image_Finished => GetString(nameof(IEF_Acquire_Status_Image_Finished));

        /// <summary>Imaging</summary>
        public static string IEF_Acquire_Status_Imaging => GetString(nameof(IEF_Acquire_Status_Imaging));

        /// <summary>Custom</summary>
        public static string IEF_SearchTypePreset_Custom => GetString(nameof(IEF_SearchTypePreset_Custom));

        /// <summary>Full</summary>
        public static string IEF_SearchTypePreset_Full => GetString(nameof(IEF_SearchTypePreset_Full));

        /// <summary>Quick</summary>
        public static string IEF_SearchTypePreset_Quick => GetString(nameof(IEF_SearchTypePreset_Quick));

        /// <summary>Sector level</summary>
        public static string IEF_SearchTypePreset_Sector => GetString(nameof(IEF_SearchTypePreset_Sector));

        /// <summary>Carving {0} at offset {1}</summary>
        public static string IEF_ThreadStatus_Carving => GetString(nameof(IEF_ThreadStatus_Carving));

        /// <summary>Carving at offset {0}</summary>
        public static string IEF_ThreadStatus_CarvingNoPath => GetString(nameof(IEF_ThreadStatus_CarvingNoPath));

        /// <summary>Parsing {0}</summary>
        public static string IEF_ThreadStatus_Parsing => GetString(nameof(IEF_ThreadStatus_Parsing));

        /// <summary>Parsing {0} for {1}</summary>
        public static string IEF_ThreadStatus_Parsing_WithApplicationName => GetString(nameof(IEF_ThreadStatus_Parsing_WithApplicationName));

        /// <summary>Searching paths in {0}</summary>
        public static string IEF_ThreadStatus_SearchingPaths => GetString(nameof(IEF_ThreadStatus_SearchingPaths));

        /// <summary>Searching paths in {0} for {1}</summary>
        public static string IEF_ThreadStatus_SearchingPaths_WithApplicationName => GetString(nameof(IEF_ThreadStatus_SearchingPaths_WithApplicationName));

        /// <summary>Unpartitioned space</summary>
        public static string IEF_Unparitioned_Space => GetString(nameof(IEF_Unparitioned_Space));

        /// <summary>The media components that the scan needs are not installed. Install them as described at {0}, then run the scan again.</summary>
        public static string MediaFeaturePackInstallation_Message => GetString(nameof(MediaFeaturePackInstallation_Message));

        /// <summary>Triage</summary>
        public static string Process_SearchTypePreset_Triage => GetString(nameof(Process_SearchTypePreset_Triage));

        /// <summary>{0}: the scan failed because the case database {1} cannot be found. Check the log files in {2}.</summary>
        public static string ScanFailed_Message_CannotFindCase => GetString(nameof(ScanFailed_Message_CannotFindCase));

        /// <summary>The scan failed because the licence was lost and not regained within the grace period.</summary>
        public static string ScanFailed_Message_LostLicense => GetString(nameof(ScanFailed_Message_LostLicense));

        /// <summary>Data processor</summary>
        public static string SearchStatus_DataProcessors => GetString(nameof(SearchStatus_DataProcessors));

        /// <summary>Probing {0}</summary>
        public static string SearchStatus_ProbingSearcherThread => GetString(nameof(SearchStatus_ProbingSearcherThread));

        /// <summary>{0} {1}: {2}</summary>
        public static string SearchStatus_ThreadDetails => GetString(nameof(SearchStatus_ThreadDetails));

        /// <summary>Memory plugin finished</summary>
        public static string Volatility_MemoryScanning_CommmandFinished => GetString(nameof(Volatility_MemoryScanning_CommmandFinished));

        /// <summary>Waiting for a memory plugin</summary>
        public static string Volatility_MemoryScanning_CommmandWaiting => GetString(nameof(Volatility_MemoryScanning_CommmandWaiting));

        /// <summary>Memory processor</summary>
        public static string Volatility_MemoryScanning_InstanceName => GetString(nameof(Volatility_MemoryScanning_InstanceName));

        /// <summary>Scanning memory</summary>
        public static string Volatility_MemoryScanning_ThreadDescription => GetString(nameof(Volatility_MemoryScanning_ThreadDescription));

        private static string GetString(string key) => ResourceManager.GetString(key, Culture);

        /// <summary>The embedded name, looked up in case the build names the resource otherwise.</summary>
        private static string FindBaseName()
        {
            var embedded = typeof(EngineStrings).Assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith(".EngineStrings" + ResourceSuffix, StringComparison.Ordinal));
            return embedded == null ? ResourceName : embedded.Substring(0, embedded.Length - ResourceSuffix.Length);
        }
    }
}
