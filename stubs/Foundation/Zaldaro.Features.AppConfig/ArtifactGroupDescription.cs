// Stand-in for the description type of Zaldaro.Features.AppConfig.IArtifactGroup, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Features.AppConfig
{
    public sealed class ArtifactGroupDescription
    {
        public ArtifactGroupDescription(string friendlyValue)
        {
            FriendlyValue = friendlyValue;
        }

        public string FriendlyValue { get; }

        public override string ToString() => FriendlyValue;
    }
}
