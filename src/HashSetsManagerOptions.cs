using Zaldaro.Artifacts.Api.Engine.Options;
using Zaldaro.Artifacts.Api.Options;
using Zaldaro.ApplicationSettings.Api;
using Zaldaro.Image.Categorization.Managers;
using System;
using System.Collections.Generic;
using System.IO;

namespace Zaldaro.Engine.Common
{
    /// <summary>
    /// Options for Hash.Sets
    /// </summary>
    public static class HashSetsManagerOptions
    {
        /// <summary>
        /// Option Keyword for Server Address
        /// </summary>
        public static readonly IOption<string> ServerAddress = new Option<string>("Server_Address", string.Empty);

        /// <summary>
        /// Option Keyword for Server Port
        /// </summary>
        public static readonly IOption<int> ServerPort = new Option<int>("Server_Port", 0);

        /// <summary>
        /// Option Keyword for Hash Sets Media
        /// </summary>
        public static readonly IOption<IReadOnlyCollection<Guid>> EnabledHashSetsMedia = new Option<IReadOnlyCollection<Guid>>("Enabled_Hash_Sets_Media", new Guid[0]);

        /// <summary>
        /// Option Keyword for Hash Sets Non Relevant
        /// </summary>
        public static readonly IOption<IReadOnlyCollection<Guid>> EnabledHashSetsNonRelevant = new Option<IReadOnlyCollection<Guid>>("Enabled_Hash_Sets_Non_Relevant", new Guid[0]);

        /// <summary>
        /// Option Keyword for Hash Sets Known
        /// </summary>
        public static readonly IOption<IReadOnlyCollection<Guid>> EnabledHashSetsKnown = new Option<IReadOnlyCollection<Guid>>("Enabled_Hash_Sets_Known", new Guid[0]);

        /// <summary>
        /// Option Keyword for Local Hash Database Directory
        /// </summary>
        public static readonly IOption<string> HashDbDirectory = new Option<string>(
            "CentralHashSetDbDirectory", Path.GetDirectoryName(HashDatabaseLocationManager.DefaultDatabasePath));
    }
}
