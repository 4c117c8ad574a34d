/*
 * Creates scan definition serializer settings bound to a particular hash list database. The
 * factory holds the long-lived services passed to its constructor. Each Create call opens a fresh
 * hash database helper for the given path and wraps it in a known-good hash importer that serves
 * as the hash lookup. It then builds new settings around it.
 */
using System.Collections.Generic;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Contracts;
using Zaldaro.Features;
using Zaldaro.FileHashing;
using Zaldaro.Image.Categorization.Managers;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Logging;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    /// <summary>
    /// Defines a factory that creates scan definition settings for JSON serialization/deserialization.
    /// </summary>
    public sealed class ScanDefinitionJsonSerializerSettingsFactory : IScanDefinitionJsonSerializerSettingsFactory
    {
        private readonly ILogger _logger;
        private readonly IEnumerable<IEncryptionPlugin> _encryptionPlugins;
        private readonly ICaseTypes _caseTypes;
        private readonly ILocationInfoFactory _locationInfoFactory;
        private readonly IFeatureManager _featureManager;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScanDefinitionJsonSerializerSettingsFactory(
            ILogger logger,
            IEnumerable<IEncryptionPlugin> encryptionPlugins,
            ICaseTypes caseTypes,
            ILocationInfoFactory locationInfoFactory,
            IFeatureManager featureManager)
        {
            // Only these two are checked here. A null plugin list passes construction and is
            // rejected only when Create builds the settings.
            Contract.RequireNotNull(locationInfoFactory, nameof(locationInfoFactory));
            Contract.RequireNotNull(featureManager, nameof(featureManager));

            _logger = logger;
            _encryptionPlugins = encryptionPlugins;
            _caseTypes = caseTypes;
            _locationInfoFactory = locationInfoFactory;
            _featureManager = featureManager;
        }

        /// <summary>
        /// Creates a set of scan definition settings.
        /// </summary>
        /// <param name="hashListDbPath">Path to the hash list database.</param>
        /// <returns>A set of scan definition settings.</returns>
        public ScanDefinitionJsonSerializerSettings Create(string hashListDbPath)
        {
            // A new helper and location manager are made per call, so settings from separate calls
            // do not share a hash database helper.
            HashDbHelper hashDbHelper = new HashDbHelper(hashListDbPath, new HashDatabaseLocationManager());
            // The connection attempt happens before the importer is built. Create returns settings
            // whatever this call reports.
            hashDbHelper.TryConnect(false);
            KnownGoodHashImporter hashImporter = new KnownGoodHashImporter(_logger, hashDbHelper);
            return new ScanDefinitionJsonSerializerSettings(
                _encryptionPlugins,
                _caseTypes,
                hashImporter,
                _locationInfoFactory,
                _featureManager,
                _logger);
        }
    }
}
