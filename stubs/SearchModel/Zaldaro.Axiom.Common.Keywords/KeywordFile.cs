// Stand-in for Zaldaro.Axiom.Common.Keywords.KeywordFile, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Keywords
{
    /// <summary>A file of keywords, one a line.</summary>
    public class KeywordFile
    {
        public string Path { get; set; }
    }
}
