/*
 * Declares settings lookups, either by string key with a caller-supplied default or by typed
 * option.
 */
using Zaldaro.Artifacts.Api.Engine.Options;

namespace Zaldaro.Engine.Common.Settings {
    public interface ICascadingSettingsManager {
        T GetSettingsValue<T>( string optionKey, T defaultValue ); 
        T GetSettingsValue<T>( IOption<T> option );
    }
}
