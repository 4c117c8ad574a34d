// Stand-in for the engine's ScanPlatformType translator (Zaldaro.Axiom.Api.Translators), from an assembly that cannot be had here.
// Maps the engine's Platform to the case's ScanPlatformType and back, by family (computer or mobile system).
using Zaldaro.Model.Case;

namespace Zaldaro.Axiom.Api.Translators
{
    public class ScanPlatformTranslator : IEngineTranslator<ScanPlatformType, global::Zaldaro.Axiom.Platform.Api.Platform>
    {
        public global::Zaldaro.Axiom.Platform.Api.Platform ToEngineType(ScanPlatformType value)
        {
            switch (value)
            {
                case ScanPlatformType.Windows: return global::Zaldaro.Axiom.Platform.Api.Platform.Windows;
                case ScanPlatformType.MacOS: return global::Zaldaro.Axiom.Platform.Api.Platform.MAC;
                case ScanPlatformType.Linux: return global::Zaldaro.Axiom.Platform.Api.Platform.Linux;
                case ScanPlatformType.IOS: return global::Zaldaro.Axiom.Platform.Api.Platform.iOS;
                case ScanPlatformType.Android: return global::Zaldaro.Axiom.Platform.Api.Platform.AndroidPhone;
                default: return global::Zaldaro.Axiom.Platform.Api.Platform.Unknown;
            }
        }

        public ScanPlatformType ToApiType(global::Zaldaro.Axiom.Platform.Api.Platform value)
        {
            switch (value)
            {
                case global::Zaldaro.Axiom.Platform.Api.Platform.Windows: return ScanPlatformType.Windows;
                case global::Zaldaro.Axiom.Platform.Api.Platform.MAC: return ScanPlatformType.MacOS;
                case global::Zaldaro.Axiom.Platform.Api.Platform.Linux: return ScanPlatformType.Linux;
                case global::Zaldaro.Axiom.Platform.Api.Platform.IosBackup: return ScanPlatformType.IOS;
                case global::Zaldaro.Axiom.Platform.Api.Platform.AndroidPhone:
                case global::Zaldaro.Axiom.Platform.Api.Platform.AndroidBackup: return ScanPlatformType.Android;
                default: return ScanPlatformType.Unknown;
            }
        }
    }
}
