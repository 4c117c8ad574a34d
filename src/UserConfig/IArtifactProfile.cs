using System;

namespace Zaldaro.Engine.Common.UserConfig {
    /// <summary>
    /// Profiles are stored as .IefArtifactProfile files named after Name, so two profiles with the
    /// same name share one file in a directory.
    /// </summary>
    internal interface IArtifactProfile {
        /// <summary>
        /// Name of the Search Profile which is used as the file name
        /// </summary>
        string Name {
            get;
        }

        /// <summary>
        /// Version of Axiom that last updated the artifact profile file
        /// </summary>
        string Version {
            get;
        }

        /// <summary>
        /// Settable, unlike the other properties, so callers can change which profile is the
        /// default without rewriting the rest of it.
        /// </summary>
        bool Default {
            get;
            set;
        }

        /// <summary>
        /// Determine if the profile in this company appdata location is outdated
        /// </summary>
        bool Outdated {
            // True when Version is older than the current one. Call Update before relying on
            // Selection in that case.
            get;
        }

        /// <summary>
        /// The selections that are contained in this profile file.
        /// </summary>
        ArtifactProfileSelection Selection {
            get;
        }

        /// <summary>
        /// Update this profile file to the current version
        /// </summary>
        void Update();

        /// <summary>
        /// Save any selected artifacts to the local company appdata folder
        /// </summary>
        /// <param name="directory">Directory to save the .IefArtifactProfile file</param>
        /// <param name="selection">Selected artifact types to save in the profile</param>
        void Save( string directory, ArtifactProfileSelection selection );

        /// <summary>
        /// Save any artifacts already in the selection to the local company appdata folder
        /// </summary>
        /// <param name="directory">Directory to save the .IefArtifactProfile file</param>
        void Save( string directory );

        /// <summary>
        /// Delete the artifacts file from the local company appdata folder
        /// </summary>
        /// <param name="directory">Directory to delete the .IefArtifactProfile file from</param>
        void Delete( string directory );
    }
}
