// Stand-in for Zaldaro.Axiom.Common.Keywords.ITaggableKeyword, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Keywords
{
    public interface ITaggableKeyword { }
}
