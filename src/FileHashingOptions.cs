using System.Collections.Generic;
using Zaldaro.Application.Ief.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Engine.Options;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Image.Categorization.Managers;

namespace Zaldaro.Engine.Common
{
    /// <summary>
    /// Options for the file hashing job
    /// </summary>
    public static class FileHashingOptions
    {
        /// <summary>
        /// Whether the hasher should check a maximum size for hashing
        /// </summary>
        public static readonly IOption<bool> UseFileHashingLimit = new Option<bool>("FileHashCheckingUseMaximumSize", true);

        /// <summary>
        /// The maximum size supported by the hasher when UseFileHashingLimit is true
        /// </summary>
        public static readonly IOption<long> FileHashingLimit = new Option<long>("FileHashCheckingMaximumSize", long.MaxValue);

        /// <summary>
        /// Returns the type of hashing implementation to use
        /// </summary>
        public static readonly IOption<FileHashType> FileHashingType = new Option<FileHashType>("FileHashingType", FileHashType.Native);

        /// <summary>
        /// Returns true if file hashing should be done on all files
        /// </summary>
        public static readonly IOption<bool> HashAllFiles = new Option<bool>("HashAllFiles", false);

        /// <summary>
        /// Returns the location of the local HashSet Database
        /// </summary>
        public static readonly IOption<string> HashDbPath = new Option<string>("HashListStorageLocation", HashDatabaseLocationManager.DefaultDatabasePath);

        /// <summary>
        /// Returns true if the enabled file list should be output
        /// </summary>
        public static readonly IOption<bool> ListHashSets = new Option<bool>("ListHashSets", false);

        /// <summary>
        /// Hash Sets that have been enabled for the current search
        /// </summary>
        public static readonly IOption<IReadOnlyCollection<System.Guid>> EnabledHashSetFiles = new Option<IReadOnlyCollection<System.Guid>>("EnabledHashSetFiles", new System.Guid[0]);

        private sealed class Option<T> : IOption<T>
        {
            /// <summary>
            /// Each option is a fixed name and default that applies on every platform.
            /// </summary>
            public Option(string name, T defaultValue)
            {
                Name = name;
                Default = defaultValue;
            }

            public string Name { get; }

            public T Default { get; }

            public System.Type OptionType { get; } = typeof(T);

            public PlatformIds Platform { get; } = Platforms.All;
        }
    }
}
