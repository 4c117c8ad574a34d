/*
 * Stands in for the built-in profile that selects every artifact. It has a fixed name, is never
 * outdated, and has no version or stored selection. Save without a selection does nothing, while
 * reading Selection or Version, or calling Delete, Update or Save with a selection, throws
 * NotSupportedException. Only the Default flag can change, and it starts as true.
 */
using System;

namespace Zaldaro.Engine.Common.UserConfig
{
    internal class IefDefaultArtifactProfile : IArtifactProfile
    {
        internal IefDefaultArtifactProfile()
        {
            Default = true;
        }

        public ArtifactProfileSelection Selection =>
            throw new NotSupportedException("All artifacts are selected for the default profile");

        public bool Default { get; set; }

        public string Name => "All Artifacts";

        public string Version => throw new NotSupportedException("Default profile has no version");

        /// <summary>
        ///     The default profile is never outdated.
        /// </summary>
        public bool Outdated => false;

        public override string ToString()
        {
            return Name + (Default ? " (Default)" : string.Empty);
        }

        /// <summary>
        /// Does nothing, so code that saves every profile in turn works with this one too.
        /// </summary>
        public void Save(string directory)
        {
            // No errors we'll just ignore it.
        }

        public void Save(string directory, ArtifactProfileSelection selection)
        {
            throw new NotSupportedException("Can\'t save the default profile with a new selection");
        }

        public void Delete(string directory)
        {
            throw new NotSupportedException("Can\'t delete the default profile");
        }

        public void Update()
        {
            throw new NotSupportedException("Can\'t update the default profile");
        }
    }
}
