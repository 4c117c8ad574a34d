/*
 * Declares two-way conversion between a scan definition and its serialized string form.
 */
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters {
    public interface IScanDefinitionSerializer {
        string Serialize( IScanDefinition scanDefinition );
        IScanDefinition Deserialize( string serializedScanDefinition );
    }
}
