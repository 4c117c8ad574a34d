/*
 * Json.NET settings for scan definitions that register custom converters for encryption types,
 * decryption contexts, options, memory profiles, case types, file hash lists and location infos.
 * The constructor requires the encryption plugins, location factory and feature manager to be
 * non-null. It hands each dependency to the converter that uses it.
 */
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Contracts;
using Zaldaro.Data.Hashing;
using static Zaldaro.Engine.Artifacts.Options.OptionsManager;
using Zaldaro.Features;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Plugins.Common.Serialization;
using Zaldaro.Logging;
using Zaldaro.Model.Case.CaseTypes;
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    /// <summary>
    /// Scan definition settings for JSON serialization/deserialization.
    /// </summary>
    public sealed class ScanDefinitionJsonSerializerSettings : JsonSerializerSettings
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ScanDefinitionJsonSerializerSettings(
            IEnumerable<IEncryptionPlugin> encryptionPlugins,
            ICaseTypes caseTypes,
            IHashLookup hashLookup,
            ILocationInfoFactory locationInfoFactory,
            IFeatureManager featureManager,
            ILogger logger)
        {
            Contract.RequireNotNull(encryptionPlugins, nameof(encryptionPlugins));
            Contract.RequireNotNull(locationInfoFactory, nameof(locationInfoFactory));
            Contract.RequireNotNull(featureManager, nameof(featureManager));

            // Materialised once because the plugin sequence is read twice, for supported
            // encryption types and for the decryption context converter.
            List<IEncryptionPlugin> plugins = encryptionPlugins.ToList();

            Converters.Add(new EncryptionTypeConverter(plugins.Select(x => x.SupportedEncryptionType)));
            Converters.Add(new DecryptionContextConverter(plugins));
            Converters.Add(new OptionsManagerSerializer());
            Converters.Add(new MemoryProfileConverter());
            Converters.Add(new CaseTypeJsonConverter(caseTypes));
            Converters.Add(new FileHashListOptionsConverter(hashLookup));
            Converters.Add(new LocationInfoConverter(locationInfoFactory, featureManager, logger));
            // This converter is built with the name of the AcquireImagingSearchDefinitions
            // property of ScanDefinition rather than a service dependency.
            Converters.Add(new PropertyFilterConverter<ScanDefinition>(nameof(ScanDefinition.AcquireImagingSearchDefinitions)));
        }
    }
}
