// Stand-in for Zaldaro.Axiom.Common.Keywords.ITaggableKeyword, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Keywords
{
    /// <summary>A keyword whose matches are tagged with TagName.</summary>
    public interface ITaggableKeyword
    {
        string Value { get; }

        bool Regex { get; }

        string TagName { get; }
    }
}
