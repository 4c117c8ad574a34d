using Zaldaro.Application.Ief.Api.Search;

namespace Zaldaro.Engine.Common.Sources {
    /// <summary>
    /// Does filtering of bad source characters
    /// </summary>
    public interface ISourceSanitizer {
        /// <summary>
        /// Takes a source value and sanitizes it for any non-supported characters.
        /// Returns a <see cref="SourceSanitizerResult"/> and may contain a friendly name
        /// for more readable sources.
        /// </summary>
        SourceSanitizerResult SanitizeSourceNames( string value, string friendlyValue );
    }
}
