/*
 * Declares an internal factory that creates artifact profiles by name, loads them from a path with
 * or without a profile name, or creates them through CreateIefDefaultProfile.
 */
namespace Zaldaro.Engine.Common.UserConfig {
    internal interface IArtifactProfileFactory {
        IArtifactProfile CreateProfile( string name );
        IArtifactProfile CreateProfileFromPath( string path );
        IArtifactProfile CreateProfileFromPath( string path, string profileName );
        IArtifactProfile CreateIefDefaultProfile();
    }
}
