// Stand-in for Zaldaro.Image.Categorization.Managers.HashDatabaseLocationManager, from an assembly that cannot be had here.
// Knows where the hash-list database lives: the given path, or the default one in the user's application data.
using System;
using System.IO;

namespace Zaldaro.Image.Categorization.Managers
{
    public class HashDatabaseLocationManager
    {
        public const string DatabaseFileName = "HashList.db";

        /// <summary>The default hash-list database: &lt;local application data&gt;/Zaldaro/HashSets/HashList.db.</summary>
        public static string DefaultDatabasePath { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            "Zaldaro", "HashSets", DatabaseFileName);

        /// <summary>The configured path when there is one, else the default path.</summary>
        public string GetDatabasePath(string configuredPath)
        {
            return string.IsNullOrWhiteSpace(configuredPath) ? DefaultDatabasePath : Path.GetFullPath(configuredPath);
        }
    }
}
