// Stand-in for Zaldaro.Axiom.Common.Keywords.TaggableKeyword, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Keywords
{
    /// <summary>A keyword with a tag. Two taggable keywords are equal when value, regex flag and tag match.</summary>
    public class TaggableKeyword : Keyword, ITaggableKeyword, IEquatable<TaggableKeyword>
    {
        public TaggableKeyword()
        {
        }

        public TaggableKeyword(string value, bool regex, string tagName)
            : base(value, regex)
        {
            TagName = tagName;
        }

        public string TagName { get; set; }

        public bool Equals(TaggableKeyword other)
        {
            return other != null
                && string.Equals(Value, other.Value, StringComparison.Ordinal)
                && Regex == other.Regex
                && string.Equals(TagName, other.TagName, StringComparison.Ordinal);
        }

        public override bool Equals(object obj) => Equals(obj as TaggableKeyword);

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = Value?.GetHashCode() ?? 0;
                hash = (hash * 397) ^ Regex.GetHashCode();
                return (hash * 397) ^ (TagName?.GetHashCode() ?? 0);
            }
        }
    }
}
