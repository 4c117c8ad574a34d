// Stand-in for Zaldaro.Engine.Artifacts.Searching.Fragment, from an assembly that cannot be had here.
// A plain fragment: a value and its locations; a content (byte array) value may name its MIME type.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Fragments;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class Fragment : IFragment, IEquatable<IFragment>
    {
        public Fragment(object value, params IFragmentLocation[] sources)
        {
            Value = value;
            Sources = new HashSet<IFragmentLocation>(sources ?? new IFragmentLocation[0]);
        }

        public object Value { get; set; }

        /// <summary>The MIME type of a content value, which the case writes as its attachment's type; null when not known.</summary>
        public string MimeType { get; set; }

        public ICollection<IFragmentLocation> Sources { get; }

        public bool Equals(IFragment other) => other != null && Equals(other.Value, Value);

        public override bool Equals(object obj) => Equals(obj as IFragment);

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;

        public override string ToString() => Value?.ToString();
    }
}
