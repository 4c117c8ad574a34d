// Stand-in for Zaldaro.Application.Ief.Api.Settings.SearchSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api.Settings
{
    /// <summary>The search settings, read from the settings file on first use.</summary>
    public sealed class SearchSettings
    {
        private static readonly Lazy<SearchSettings> Current = new Lazy<SearchSettings>(() => new SearchSettings());

        private SearchSettings()
        {
            RemoveDupes.LoadFromDb();
        }

        public static SearchSettings Instance => Current.Value;

        /// <summary>"yes" to leave out duplicate hits.</summary>
        public IEFSetting RemoveDupes { get; } = new IEFSetting("RemoveDupes", "yes");
    }
}
