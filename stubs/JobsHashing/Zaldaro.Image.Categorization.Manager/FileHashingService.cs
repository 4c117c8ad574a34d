// Stand-in for Zaldaro.Image.Categorization.Manager.FileHashingService, from an assembly that cannot be had here.
// The file-hashing settings keys. HashDbPathSettingsKey is a typed key of Zaldaro.ApplicationSettings
// (SettingsKey<string>, declared by the Foundation family); until that type is in this branch it stays commented out:
//     public static readonly SettingsKey<string> HashDbPathSettingsKey =
//         new SettingsKey<string>("HashListStorageLocation", null);
namespace Zaldaro.Image.Categorization.Manager
{
    public static class FileHashingService
    {
    }
}
