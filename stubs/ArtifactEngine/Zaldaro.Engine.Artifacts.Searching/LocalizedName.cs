// Stand-in for Zaldaro.Engine.Artifacts.Searching.LocalizedName, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class LocalizedName : ILocalizedName
    {
        public LocalizedName(string friendlyValue, string localizedValue = null)
        {
            FriendlyValue = friendlyValue;
            LocalizedValue = localizedValue ?? friendlyValue;
        }

        public string FriendlyValue { get; }

        public string LocalizedValue { get; }

        public override string ToString() => FriendlyValue;
    }
}
