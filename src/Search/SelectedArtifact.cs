/*
 * Pairs an artifact with the platform it was selected for. Both values are set once in the
 * constructor.
 */
using System.Diagnostics;
using Zaldaro.Artifacts.Api;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Engine.Common.Search {
    /// <summary>
    /// The debugger shows the platform first, then the artifact.
    /// </summary>
    [DebuggerDisplay("SelectedArtifact: {Platform} - {Artifact}")]
    public class SelectedArtifact {
        public SelectedArtifact(IArtifact artifact, Platform platform) {
            Artifact = artifact;
            Platform = platform;
        }

        public Platform Platform { get; }
        public IArtifact Artifact { get; }
    }
}
