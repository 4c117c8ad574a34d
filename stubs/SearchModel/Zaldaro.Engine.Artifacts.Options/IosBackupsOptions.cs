// Stand-in for Zaldaro.Engine.Artifacts.Options.IosBackupsOptions, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api.Engine.Options;
using Zaldaro.Artifacts.Api.Options;

namespace Zaldaro.Engine.Artifacts.Options
{
    /// <summary>The options of iOS backup searches.</summary>
    public static class IosBackupsOptions
    {
        /// <summary>Passwords to try on encrypted iOS backups; none by default.</summary>
        public static readonly IOption<string[]> Passwords = new Option<string[]>("IosBackupPasswords", new string[0]);
    }
}
