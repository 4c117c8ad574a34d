// Stand-in for Zaldaro.Model.Case.SourceAttributeCategories, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public enum SourceAttributeCategories { }
}
