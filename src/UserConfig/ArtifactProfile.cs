/*
 * Represents a saved artifact profile, made of a name, a default flag, the product version it was
 * written under, and a set of platform and artifact tag pairs. Each profile is persisted as an INI
 * file named after it, with a main section for the flag and version and one "<platform> Artifact
 * Selection" section per platform listing selected tags as True. FromPath rebuilds a profile from
 * such a file, while Serialize produces the content that Save writes. Outdated and Update compare
 * the stored version with the running product's version through the injected version helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zaldaro.Application.Search;
using Zaldaro.Data.Ief.UserConfig;
using Zaldaro.Logging;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Future;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.UserConfig
{
    internal class ArtifactProfile : IArtifactProfile
    {
        /// <summary>
        /// Creates a new, non-default profile with no selected items, stamped with the current
        /// product version.
        /// </summary>
        internal ArtifactProfile(string name, IVersionHelper versionHelper) : this(name, versionHelper,
            versionHelper.GetPrintableCurrentVersion(), false, new ArtifactProfileSelection())
        {
        }

        /// <summary>
        /// Used by FromPath to rebuild a profile with the version and default flag read from disk.
        /// </summary>
        private ArtifactProfile(string name, IVersionHelper versionHelper, string version, bool isDefault,
            ArtifactProfileSelection selection)
        {
            Name = name;
            Default = isDefault;
            Selection = selection;
            _versionHelper = versionHelper;
            Version = version;
            // The file name is fixed from the name at construction, so Save and Delete always
            // target "<name>.ini" in the directory they are given.
            _profileFileName = name + ProfileExtension;
        }

        public string Name { get; private set; }

        public string Version { get; private set; }

        public bool Default { get; set; }

        /// <summary>
        ///     Indicates if this profile needs to be updated because the product has been updated.
        /// </summary>
        /// <example>If the profile version is 5.0, but the product is 5.1, this profile is outdated.</example>
        /// <remarks>
        ///     This profile is outdated if the version string is _less_ than the product version.
        ///     That is, if the profile version is greater than the product version this method will return False.
        /// </remarks>
        public bool Outdated => _versionHelper.CompareVersions(Version, _versionHelper.GetPrintableCurrentVersion()) < 0;

        public ArtifactProfileSelection Selection { get; private set; }

        internal static string ProfileExtension => ".ini";

        internal static string DefaultKey => "default";

        internal static string VersionKey => "version";

        internal static string MainKey => "main";

        public override string ToString()
        {
            return Name + (Default ? " (Default)" : string.Empty);
        }

        /// <summary>
        /// Only moves the version forward: a profile written by a newer product keeps its version,
        /// since Outdated is false for it. The change stays in memory until Save is called.
        /// </summary>
        public void Update()
        {
            if (Outdated)
            {
                Version = _versionHelper.GetPrintableCurrentVersion();
            }
        }

        public void Save(string directory, ArtifactProfileSelection artifactSelection)
        {
            Selection = artifactSelection;
            Save(directory);
        }

        public void Save(string directory)
        {
            // Serialize builds the whole INI content afresh, so the file is rewritten with only
            // the current flag, version and selection.
            Serialize().Write(Path.Combine(directory, _profileFileName));
        }

        public void Delete(string directory)
        {
            var path = Path.Combine(directory, _profileFileName);

            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        internal static string GetProfileName(string path)
        {
            var filename = path.GetFileFromPath();
            // Strips the last four characters without checking them, so "profiles/Mobile.ini"
            // gives "Mobile". A file name shorter than the extension makes Substring throw.
            return filename.Substring(0, filename.Length - ProfileExtension.Length);
        }

        /// <summary>
        /// Reads the INI at path into a new profile and uses nothing of this instance except its
        /// version helper. Returns null when loading fails with an IOException or when no artifact
        /// is selected, so callers must handle null.
        /// </summary>
        internal IArtifactProfile FromPath(string path, string profileName)
        {
            IniConfig config;

            try
            {
                config = IniConfig.Load(path);
            }
            catch (IOException exception)
            {
                Logger.Debug("Could not load INI profile from disk: ", exception);
                return null;
            }

            var isDefaultString = config.TryGetKey(MainKey, DefaultKey, "false");
            // Files without a version key are given the version helper's
            // ProfilesIntroducedVersion, and Outdated compares them as that version.
            var version = config.TryGetKey(MainKey, VersionKey, _versionHelper.ProfilesIntroducedVersion);

            bool.TryParse(isDefaultString, out var isDefault);

            var containingSelection = GetSelection(config);

            if (containingSelection.Empty)
            {
                return null;
            }

            return new ArtifactProfile(profileName, _versionHelper, version, isDefault, containingSelection);
        }

        private static ArtifactProfileSelection GetSelection(IniConfig config)
        {
            var list = new List<SelectedItem>();

            foreach (var pair in GetPlatformSections(config))
            {
                var platform = pair.Key;
                var section = pair.Value;

                foreach (var key in section.Keys)
                {
                    var tag = ConvertLegacyName(key.Name);

                    // Only keys whose value parses as true are selected. Several legacy names map
                    // to one tag, so the Exists check keeps one item per platform and tag:
                    // "Facebook Chat" and "Facebook Pictures" both set to True yield a single
                    // Facebook item.
                    if (bool.TryParse(key.Value, out var value) && value &&
                        !list.Exists(item => item.Tag.Equals(tag) && item.Platform.Equals(platform)))
                    {
                        list.Add(new SelectedItem(platform, tag));
                    }
                }
            }

            return new ArtifactProfileSelection(list);
        }

        /// <summary>
        /// Maps known legacy artifact names, compared ordinally and case-sensitively, onto a shared
        /// tag; any other name is returned unchanged.
        /// </summary>
        private static string ConvertLegacyName(string name)
        {
            if (name.Equals("Facebook Chat", StringComparison.Ordinal)
                || name.Equals("Facebook Email", StringComparison.Ordinal)
                || name.Equals("Facebook Email \'Snippets\'", StringComparison.Ordinal)
                || name.Equals("Facebook Web Page Fragments", StringComparison.Ordinal)
                || name.Equals("Facebook Status Updates / Wall Posts / Comments", StringComparison.Ordinal)
                || name.Equals("Facebook Pictures", StringComparison.Ordinal))
            {
                return "Facebook";
            }

            if (name.Equals("Internet Explorer v5-9", StringComparison.Ordinal)
                || name.Equals("Internet Explorer v7-v10 InPrivate/Recovery URLs", StringComparison.Ordinal)
                || name.Equals("Internet Explorer 10-11 History\'", StringComparison.Ordinal))
            {
                return "Internet Explorer";
            }

            if (name.Equals("Yahoo! Messenger Chat", StringComparison.Ordinal)
                || name.Equals("Yahoo! Webmail Chat", StringComparison.Ordinal)
                || name.Equals("Yahoo! Messenger - Non-encrypted Chat", StringComparison.Ordinal)
                || name.Equals("Yahoo! Messenger Group Chat", StringComparison.Ordinal)
                || name.Equals("Yahoo! Messenger Diagnostic Logs", StringComparison.Ordinal))
            {
                return "Yahoo Messenger";
            }

            if (name.Equals("Limewire.props Files", StringComparison.Ordinal)
                || name.Equals("Frostwire.props Files", StringComparison.Ordinal)
                || name.Equals("Limewire searches (v5.2.8 - v5.5.16)", StringComparison.Ordinal)
                || name.Equals("Limewire®/Frostwire® 4.x.x Searches", StringComparison.Ordinal)
                || name.Equals("Limewire shared Files", StringComparison.Ordinal))
            {
                return "LimewireFrostwire";
            }

            return name;
        }

        private static IEnumerable<KeyValuePair<Axiom.Platform.Api.Platform, IniSection>> GetPlatformSections(
            IniConfig config)
        {
            // Only sections whose names end in "Artifact Selection" are read, and the platform
            // name is what remains after " Artifact Selection" is removed.
            foreach (var section in config.Sections.Filter(s => s.Name.EndsWith("Artifact Selection")))
            {
                var platformName = section.Name.Replace(" Artifact Selection", string.Empty);

                Axiom.Platform.Api.Platform platform;

                try
                {
                    platform = PlatformHelper.FromPrettyName(platformName);
                }
                catch (ArgumentException exception)
                {
                    // A platform name that PlatformHelper rejects with an ArgumentException is
                    // logged and its section skipped, so the other platforms still load.
                    Logger.Debug("Unknown platform section " + platformName, exception);
                    continue;
                }

                yield return new KeyValuePair<Axiom.Platform.Api.Platform, IniSection>(platform, section);
            }
        }

        /// <summary>
        /// Always writes the current product version rather than the Version property, so saving
        /// also stamps the file with the running version.
        /// </summary>
        private IniConfig Serialize()
        {
            var config = new IniConfig();

            config.AddSection(MainKey);

            config.AddKey(MainKey, DefaultKey, Default.ToString());
            config.AddKey(MainKey, VersionKey, _versionHelper.GetPrintableCurrentVersion());

            foreach (var selectedItem in Selection.SelectedItems)
            {
                // Section names match the ones GetPlatformSections parses, so FromPath can read a
                // saved profile back.
                var sectionName = PlatformHelper.GetPrettyName(selectedItem.Platform) + " Artifact Selection";

                if (!config.ContainsSection(sectionName))
                {
                    config.AddSection(sectionName);
                }

                // Only selected tags are written, and an absent key reads back as unselected.
                config.AddKey(sectionName, selectedItem.Tag,
                    "True"); // The property's there because we want it, remember...
            }

            return config;
        }

        private readonly string _profileFileName;
        private readonly IVersionHelper _versionHelper;
    }
}
