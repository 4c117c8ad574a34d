// Part of the Zaldaro.Engine.Artifacts.Options stand-in: the option type of the backup password lists.
using System;
using System.Linq;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Engine.Options;

namespace Zaldaro.Engine.Artifacts.Options
{
    /// <summary>An option holding passwords to try on a platform's encrypted backups; none by default.</summary>
    internal sealed class BackupPasswordsOption : IOption<string[]>
    {
        public BackupPasswordsOption(string name, string platformName)
        {
            Name = name;
            Platform = Enum.GetNames(typeof(PlatformIds)).Contains(platformName)
                ? (PlatformIds)Enum.Parse(typeof(PlatformIds), platformName)
                : default(PlatformIds);
        }

        public string Name { get; }

        public string[] Default { get; } = new string[0];

        public Type OptionType { get; } = typeof(string[]);

        public PlatformIds Platform { get; }
    }
}
