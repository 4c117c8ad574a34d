// Stand-in for Zaldaro.Axiom.Common.Keywords.Keyword, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Keywords
{
    /// <summary>A search keyword: plain text, or a regular expression when Regex is set.</summary>
    public class Keyword
    {
        public Keyword()
        {
        }

        public Keyword(string value, bool regex)
        {
            Value = value;
            Regex = regex;
        }

        public string Value { get; set; }

        public bool Regex { get; set; }

        public override string ToString() => Value ?? string.Empty;
    }
}
