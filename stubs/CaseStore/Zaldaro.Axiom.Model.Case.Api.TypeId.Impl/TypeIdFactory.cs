// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Impl.TypeIdFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Impl
{
    public static class TypeIdFactory { }
}
