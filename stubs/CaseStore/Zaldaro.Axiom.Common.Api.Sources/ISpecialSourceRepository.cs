// Stand-in for Zaldaro.Axiom.Common.Api.Sources.ISpecialSourceRepository, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Api.Sources
{
    public interface ISpecialSourceRepository { }
}
