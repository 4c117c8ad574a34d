// Stand-in for Zaldaro.Model.Case.ICategorizedHitFragment, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public interface ICategorizedHitFragment { }
}
