// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces.ITypeIdFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces
{
    public interface ITypeIdFactory { }
}
