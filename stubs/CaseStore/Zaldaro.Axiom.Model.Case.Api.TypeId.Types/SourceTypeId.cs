// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Types.SourceTypeId, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Types
{
    public enum SourceTypeId { }
}
