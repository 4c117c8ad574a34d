// Stand-in for Zaldaro.Engine.Artifacts.Searching.FragmentLocation, from an assembly that cannot be had here.
// A source and an optional offset, with value equality.
using System;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Fragments;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class FragmentLocation : IFragmentLocation, IEquatable<FragmentLocation>
    {
        public FragmentLocation(ISearchableSource source, long? offset)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
            Offset = offset;
        }

        public ISearchableSource Source { get; }

        public long? Offset { get; }

        public bool Equals(FragmentLocation other) => other != null && Equals(other.Source, Source) && other.Offset == Offset;

        public override bool Equals(object obj) => Equals(obj as FragmentLocation);

        public override int GetHashCode() => (Source.GetHashCode() * 397) ^ Offset.GetHashCode();
    }
}
