// Stand-in for Zaldaro.ApplicationSettings.SettingsKey, from an assembly that cannot be had here.
// The application settings the engine reads.
using System;

namespace Zaldaro.ApplicationSettings
{
    public enum SettingsKey
    {
        ATLAS_ENABLED,
        ATLAS_SERVER_URL,
        ATLAS_API_KEY,
        CaseWriteToDestAllocatedOnDisk,
        ComputeFileHashes,
        FileHashType,
        DynamicApplicationFinder_Enabled,
        EnablePhotoDna,
        EnablePictureCategorization,
        NonRelevantFilesIgnoreThumbsDb,
        VolatilityPluginTimeoutSeconds
    }
}
