// Stand-in for Zaldaro.Model.Case.ICategorizedSourceAttributeType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public interface ICategorizedSourceAttributeType { }
}
