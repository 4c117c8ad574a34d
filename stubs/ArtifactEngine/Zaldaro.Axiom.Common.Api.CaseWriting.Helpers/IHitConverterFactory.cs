// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IHitConverterFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface IHitConverterFactory { }
}
