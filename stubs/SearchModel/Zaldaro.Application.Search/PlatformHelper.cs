// Stand-in for Zaldaro.Application.Search.PlatformHelper, from an assembly that cannot be had here.
// Flag tests over Zaldaro.Axiom.Platform.Api.Platform, and its display names.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Application.Search
{
    public static class PlatformHelper
    {
        /// <summary>True when the platform is set and all its bits lie inside the mask.</summary>
        public static bool PlatformIsWithin(Platform platform, Platform mask)
        {
            return platform.PlatformIsWithin(mask);
        }

        /// <summary>The single platforms (one bit each) inside the mask; the mask itself and other masks are left out.</summary>
        public static IEnumerable<Platform> PlatformsWithin(Platform mask)
        {
            return mask.ContainedPlatforms();
        }

        /// <summary>The display name: the Description attribute when there is one, else the name with spaces between words.</summary>
        public static string GetPrettyName(Platform platform)
        {
            var name = Enum.GetName(typeof(Platform), platform);
            if (name == null)
            {
                return platform.ToString();
            }

            var description = typeof(Platform).GetField(name)?.GetCustomAttribute<DescriptionAttribute>();
            return description?.Description ?? SpaceWords(name);
        }

        /// <summary>The platform of a display name or enum name, case-insensitive; an unknown name throws ArgumentException.</summary>
        public static Platform FromPrettyName(string prettyName)
        {
            if (!string.IsNullOrWhiteSpace(prettyName))
            {
                var wanted = prettyName.Trim();
                foreach (var platform in Enum.GetValues(typeof(Platform)).Cast<Platform>())
                {
                    if (string.Equals(GetPrettyName(platform), wanted, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(platform.ToString(), wanted, StringComparison.OrdinalIgnoreCase))
                    {
                        return platform;
                    }
                }
            }

            throw new ArgumentException($"Unknown platform name '{prettyName}'.", nameof(prettyName));
        }

        private static string SpaceWords(string name)
        {
            var text = new StringBuilder(name.Length + 8);
            for (var i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
                {
                    text.Append(' ');
                }

                text.Append(name[i] == '_' ? ' ' : name[i]);
            }

            return text.ToString();
        }
    }
}
