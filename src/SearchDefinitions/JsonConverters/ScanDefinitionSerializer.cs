/*
 * Converts scan definitions to and from JSON text using the injected settings, so every custom
 * converter registered there applies in both directions.
 */
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    /// <summary>
    /// Defines a scan definition serializer.
    /// </summary>
    public sealed class ScanDefinitionSerializer : IScanDefinitionSerializer
    {
        private readonly ScanDefinitionJsonSerializerSettings _settings;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScanDefinitionSerializer(ScanDefinitionJsonSerializerSettings settings)
        {
            _settings = settings;
        }

        /// <inheritdoc />
        public string Serialize(IScanDefinition scanDefinition)
        {
            return JsonConvert.SerializeObject(scanDefinition, _settings);
        }

        /// <inheritdoc />
        public IScanDefinition Deserialize(string serializedScanDefinition)
        {
            // Deserialization always targets the concrete ScanDefinition type. The as-cast yields
            // null when the JSON text is the literal null.
            return JsonConvert.DeserializeObject(serializedScanDefinition, typeof(ScanDefinition),
                _settings) as ScanDefinition;
        }
    }
}
