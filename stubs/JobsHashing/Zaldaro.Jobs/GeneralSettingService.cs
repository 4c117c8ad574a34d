// Stand-in for Zaldaro.Jobs.GeneralSettingService, from an assembly that cannot be had here.
// The general settings keys of the job engine. AutoUpdateCentralHashsetsKey is a typed key of Zaldaro.ApplicationSettings
// (SettingsKey<bool>, declared by the Foundation family); until that type is in this branch it stays commented out:
//     public static readonly SettingsKey<bool> AutoUpdateCentralHashsetsKey =
//         new SettingsKey<bool>("AutoUpdateCentralHashsets", false);
namespace Zaldaro.Jobs
{
    public static class GeneralSettingService
    {
    }
}
