// Stand-in for Zaldaro.Application.Ief.Case.ArtifactPlatformTranslator, from an assembly that cannot be had here.
// Translates between the engine's Platform and the artifact API's PlatformIds, flag by flag.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Application.Ief.Case
{
    public class ArtifactPlatformTranslator : IPlatformTranslator
    {
        /// <summary>Each single engine platform and the API platform it belongs to; the first of each API platform is its way back.</summary>
        private static readonly IReadOnlyList<(Platform Engine, PlatformIds Api)> Pairs = new List<(Platform, PlatformIds)>
        {
            (Platform.Windows, PlatformIds.Windows),
            (Platform.DirectFileWindows, PlatformIds.Windows),
            (Platform.WindowsZaldaroIef, PlatformIds.Windows),
            (Platform.zOSImage, PlatformIds.Windows),
            (Platform.MAC, PlatformIds.Mac),
            (Platform.MacIef, PlatformIds.Mac),
            (Platform.Linux, PlatformIds.Linux),
            (Platform.LinuxZaldaroIef, PlatformIds.Linux),
            (Platform.LiveSystem, PlatformIds.LiveSystem),
            (Platform.iOS, PlatformIds.Ios),
            (Platform.IosBackup, PlatformIds.Ios),
            (Platform.AppleFileSystem, PlatformIds.Ios),
            (Platform.AndroidPhone, PlatformIds.Android),
            (Platform.AndroidBackup, PlatformIds.Android),
            (Platform.AndroidFileSystem, PlatformIds.Android),
            (Platform.AndroidLogicalImage, PlatformIds.Android),
            (Platform.WindowsPhone, PlatformIds.WindowsPhone),
            (Platform.WindowsPhoneSource, PlatformIds.WindowsPhone),
            (Platform.WindowsMobileFileSystem, PlatformIds.WindowsPhone),
            (Platform.BlackBerry, PlatformIds.BlackBerry),
            (Platform.Bada, PlatformIds.Bada),
            (Platform.CloudBackup, PlatformIds.Cloud),
            (Platform.Mem2Json, PlatformIds.Memory)
        };

        /// <summary>Each engine platform flag set in the value becomes its API platform flag; Unknown and None give None.</summary>
        public PlatformIds ToApiType(Platform value)
        {
            var result = PlatformIds.None;
            foreach (var (engine, api) in Pairs)
            {
                if ((value & engine) == engine)
                {
                    result |= api;
                }
            }

            return result;
        }

        /// <summary>Each API platform flag becomes the first engine platform paired with it.</summary>
        public Platform ToEngineType(PlatformIds value)
        {
            var result = Platform.None;
            foreach (var api in Pairs.Select(p => p.Api).Distinct())
            {
                if ((value & api) == api)
                {
                    result |= Pairs.First(p => p.Api == api).Engine;
                }
            }

            return result;
        }
    }
}
