using Zaldaro.Artifacts.Api.Engine.Options;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.FileHashing;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Localization;
using Zaldaro.Logging;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Hashing
{
    /// <summary>
    /// Dumb class that determines where the hashlist database is supposed to be and opens
    /// a manager for it.
    /// </summary>
    public sealed class HashListDbManagerOpener : IHashListDbManagerOpener
    {
        /// <summary>
        /// <see cref="IHashListDbManagerOpener.OpenHashListDbManager" />
        /// </summary>
        /// <param name="hashListDbPath"></param>
        /// <returns></returns>
        public IOptional<IHashListDbManager> OpenHashListDbManager(IOptional<string> hashListDbPath)
        {
            // A None path gives a None manager without creating anything; each Some creates a new
            // factory and manager.
            return hashListDbPath.Select<IHashListDbManager>(hashDbPath =>
            {
                var configuration = new HashListDbManagerConfiguration(hashDbPath);
                IHashListDbManagerFactory hashListDbManagerFactory = new HashListDbManagerFactory();
                var hashDbManager = hashListDbManagerFactory.Create(configuration);
                return Optional.Some(hashDbManager);
            });
        }

        /// <summary>
        /// <see cref="IHashListDbManagerOpener.GetHashListDbPath" />
        /// </summary>
        /// <param name="applicationSettings"></param>
        /// <param name="optionsManager"></param>
        /// <param name="hashDbHelper"></param>
        /// <returns></returns>
        public IOptional<string> GetHashListDbPath(
            IApplicationSettings applicationSettings,
            IReadOnlyOptionsManager optionsManager,
            IHashDbHelper hashDbHelper)
        {
            // Sources are tried in order: helper path, then application setting, then options;
            // null or empty falls through to the next. For example, an empty helper path with a
            // setting of "C:\h.db" returns that setting.
            string path = hashDbHelper?.DatabasePath;

            if (string.IsNullOrEmpty(path))
            {
                path = applicationSettings?.Get(FileHashingService.HashDbPathSettingsKey);
            }

            if (string.IsNullOrEmpty(path))
            {
                path = optionsManager?.Get(FileHashingOptions.HashDbPath);
            }

            // An empty string is treated as absent, so Some never holds an empty path.
            return string.IsNullOrEmpty(path)
                ? Optional.None<string>()
                : Optional.Some(path);
        }


    }
}
