// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IHitConverter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface IHitConverter { }
}
