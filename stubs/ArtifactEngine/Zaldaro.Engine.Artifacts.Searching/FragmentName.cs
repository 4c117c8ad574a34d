// Stand-in for Zaldaro.Engine.Artifacts.Searching.FragmentName, from an assembly that cannot be had here.
// A fragment name, equal to any fragment name with the same friendly value.
using System;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class FragmentName : IFragmentName, ILocalizedName, IEquatable<IFragmentName>
    {
        public FragmentName(string friendlyValue)
        {
            FriendlyValue = friendlyValue ?? throw new ArgumentNullException(nameof(friendlyValue));
        }

        public string FriendlyValue { get; }

        public string LocalizedValue => FriendlyValue;

        public bool Equals(IFragmentName other) => other != null && string.Equals(other.FriendlyValue, FriendlyValue, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as IFragmentName);

        public override int GetHashCode() => FriendlyValue.GetHashCode();

        public override string ToString() => FriendlyValue;
    }
}
