/*
 * Creates artifact profiles: new empty ones, ones loaded from an INI path, and the built-in
 * profile that selects all artifacts. Profiles backed by a file receive the shared version helper.
 */
using Zaldaro.Utilities;

namespace Zaldaro.Engine.Common.UserConfig
{
    internal class ArtifactProfileFactory : IArtifactProfileFactory
    {
        public ArtifactProfileFactory(IVersionHelper versionHelper)
        {
            _versionHelper = versionHelper;
        }

        public IArtifactProfile CreateProfile(string name)
        {
            return new ArtifactProfile(name, _versionHelper);
        }

        public IArtifactProfile CreateProfileFromPath(string path)
        {
            // The profile name is the file name without its .ini extension.
            return CreateProfileFromPath(path, ArtifactProfile.GetProfileName(path));
        }

        public IArtifactProfile CreateProfileFromPath(string path, string profileName)
        {
            // A temporary profile is built only to call FromPath, which returns a fresh profile,
            // or null when the file is unreadable or selects nothing.
            return new ArtifactProfile(profileName, _versionHelper).FromPath(path, profileName);
        }

        public IArtifactProfile CreateIefDefaultProfile()
        {
            return new IefDefaultArtifactProfile();
        }

        private readonly IVersionHelper _versionHelper;
    }
}
