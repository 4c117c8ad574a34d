using Zaldaro.Axiom.Common.Api.Dependencies;
using Zaldaro.Engine.Features.Media.FFmpeg;
using Zaldaro.Localization;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Dependencies
{
    /// <summary>
    /// A false result from the check reports the media feature pack message below.
    /// </summary>
    internal sealed class FFmpegDependency : IDependency
    {
        /// <summary>
        /// Determines whether the media dependencies are installed.
        /// </summary>
        /// <returns></returns>
        public bool CheckDependency(ILogger logger)
        {
            return FFmpegFeatureFactory.HasDependencies(logger);
        }

        public static readonly string MediaFeaturePackKnowledgeBaseUrl = @"https://support.vendor.example/s/article/crashes-when-Windows-media-feature-pack-not-found";

        /// <summary>
        /// The message is formatted once per instance, when the instance is built; with the
        /// singleton registration that happens once.
        /// </summary>
        public string ErrorMessage { get; } =
            string.Format(EngineStrings.MediaFeaturePackInstallation_Message,
                MediaFeaturePackKnowledgeBaseUrl);
    }
}
