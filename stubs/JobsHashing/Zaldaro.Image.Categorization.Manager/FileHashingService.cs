// Stand-in for Zaldaro.Image.Categorization.Manager.FileHashingService, from an assembly that cannot be had here.
// Holds the file-hashing settings keys. HashDbPathSettingsKey needs a typed settings key of
// Zaldaro.ApplicationSettings (IApplicationSettings.Get(key) returning string), which that family declares.
namespace Zaldaro.Image.Categorization.Manager
{
    public static class FileHashingService
    {
    }
}
