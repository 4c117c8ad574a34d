// Stand-in for Zaldaro.Engine.Artifacts.Options.AndroidBackupsOptions, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api.Engine.Options;

namespace Zaldaro.Engine.Artifacts.Options
{
    /// <summary>The options of Android backup searches.</summary>
    public static class AndroidBackupsOptions
    {
        /// <summary>Passwords to try on encrypted Android backups.</summary>
        public static readonly IOption<string[]> Passwords = new BackupPasswordsOption("AndroidBackupPasswords", "Android");
    }
}
