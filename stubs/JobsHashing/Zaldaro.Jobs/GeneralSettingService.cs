// Stand-in for Zaldaro.Jobs.GeneralSettingService, from an assembly that cannot be had here.
// The general settings keys of the job engine.
using Zaldaro.ApplicationSettings;

namespace Zaldaro.Jobs
{
    public static class GeneralSettingService
    {
        public static readonly SettingsKey<bool> AutoUpdateCentralHashsetsKey =
            new SettingsKey<bool>("AutoUpdateCentralHashsets", false);
    }
}
