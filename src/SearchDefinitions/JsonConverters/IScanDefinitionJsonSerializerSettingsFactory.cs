/*
 * Declares a factory that builds scan definition JSON serializer settings from a hash list
 * database path.
 */
using Zaldaro.Engine.Common.Utilities;
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters {
    public interface IScanDefinitionJsonSerializerSettingsFactory {
        ScanDefinitionJsonSerializerSettings Create( string hashListDbPath );
    }
}
