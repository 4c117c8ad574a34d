// Stand-in for Zaldaro.Engine.Artifacts.Options.AndroidBackupsOptions, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api.Engine.Options;
using Zaldaro.Artifacts.Api.Options;

namespace Zaldaro.Engine.Artifacts.Options
{
    /// <summary>The options of Android backup searches.</summary>
    public static class AndroidBackupsOptions
    {
        /// <summary>Passwords to try on encrypted Android backups; none by default.</summary>
        public static readonly IOption<string[]> Passwords = new Option<string[]>("AndroidBackupPasswords", new string[0]);
    }
}
