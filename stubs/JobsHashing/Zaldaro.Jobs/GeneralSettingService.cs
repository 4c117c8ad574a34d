// Stand-in for Zaldaro.Jobs.GeneralSettingService, from an assembly that cannot be had here.
// Holds the general settings keys of the job engine. AutoUpdateCentralHashsetsKey needs a typed settings key of
// Zaldaro.ApplicationSettings (IApplicationSettings.Get(key) returning bool), which that family declares.
namespace Zaldaro.Jobs
{
    public static class GeneralSettingService
    {
    }
}
