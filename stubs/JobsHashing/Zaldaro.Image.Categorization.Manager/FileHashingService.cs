// Stand-in for Zaldaro.Image.Categorization.Manager.FileHashingService, from an assembly that cannot be had here.
// The file-hashing settings keys.
using Zaldaro.ApplicationSettings;

namespace Zaldaro.Image.Categorization.Manager
{
    public static class FileHashingService
    {
        public static readonly SettingsKey<string> HashDbPathSettingsKey =
            new SettingsKey<string>("HashListStorageLocation", null);
    }
}
