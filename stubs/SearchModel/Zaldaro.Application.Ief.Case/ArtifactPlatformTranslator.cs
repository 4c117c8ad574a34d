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
        /// <summary>Engine platform names and the API platform name each one belongs to.</summary>
        private static readonly IReadOnlyDictionary<string, string> EngineToApiNames = new Dictionary<string, string>
        {
            { "Windows", "Windows" },
            { "DirectFileWindows", "Windows" },
            { "WindowsZaldaroIef", "Windows" },
            { "zOSImage", "Windows" },
            { "MAC", "Mac" },
            { "MacIef", "Mac" },
            { "Linux", "Linux" },
            { "LinuxZaldaroIef", "Linux" },
            { "LiveSystem", "LiveSystem" },
            { "iOS", "Ios" },
            { "IosBackup", "Ios" },
            { "AppleFileSystem", "Ios" },
            { "AndroidPhone", "Android" },
            { "AndroidBackup", "Android" },
            { "AndroidFileSystem", "Android" },
            { "AndroidLogicalImage", "Android" },
            { "WindowsPhone", "WindowsPhone" },
            { "WindowsPhoneSource", "WindowsPhone" },
            { "WindowsMobileFileSystem", "WindowsPhone" },
            { "BlackBerry", "BlackBerry" },
            { "Bada", "Bada" },
            { "CloudBackup", "Cloud" },
            { "Mem2Json", "Memory" },
            { "Mem", "Memory" }
        };

        /// <summary>Each engine platform flag set in the value becomes its API platform flag.</summary>
        public PlatformIds ToApiType(Platform value)
        {
            long result = 0;
            var bits = Convert.ToInt64((object)value);
            foreach (var name in Enum.GetNames(typeof(Platform)))
            {
                var flag = Convert.ToInt64(Enum.Parse(typeof(Platform), name));
                if (flag == 0 || (flag & (flag - 1)) != 0 || (bits & flag) != flag)
                {
                    continue;
                }

                if (EngineToApiNames.TryGetValue(name, out var apiName) && Enum.GetNames(typeof(PlatformIds)).Contains(apiName))
                {
                    result |= Convert.ToInt64(Enum.Parse(typeof(PlatformIds), apiName));
                }
            }

            return (PlatformIds)Enum.ToObject(typeof(PlatformIds), result);
        }

        /// <summary>Each API platform flag becomes the first engine platform mapped to it.</summary>
        public Platform ToEngineType(PlatformIds value)
        {
            long result = 0;
            var bits = Convert.ToInt64((object)value);
            var engineNames = Enum.GetNames(typeof(Platform));
            foreach (var apiName in Enum.GetNames(typeof(PlatformIds)))
            {
                var flag = Convert.ToInt64(Enum.Parse(typeof(PlatformIds), apiName));
                if (flag == 0 || (bits & flag) != flag)
                {
                    continue;
                }

                var engineName = EngineToApiNames.Where(kv => kv.Value == apiName).Select(kv => kv.Key).FirstOrDefault(engineNames.Contains);
                if (engineName != null)
                {
                    result |= Convert.ToInt64(Enum.Parse(typeof(Platform), engineName));
                }
            }

            return (Platform)Enum.ToObject(typeof(Platform), result);
        }
    }
}
