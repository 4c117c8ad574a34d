// Stand-in for Zaldaro.Image.Categorization.Manager.HashListDbManagerConfiguration, from an assembly that cannot be had here.
namespace Zaldaro.Image.Categorization.Manager
{
    public class HashListDbManagerConfiguration
    {
        public HashListDbManagerConfiguration(string databasePath)
        {
            Databasepath = databasePath;
        }

        /// <summary>The hash-list database file.</summary>
        public string Databasepath { get; }
    }
}
