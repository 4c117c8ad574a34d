// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.ISourceHelper, from an assembly that cannot be had here.
// Looks up case sources for the case writer's helpers (made by ISourceHelperFactory from a manager provider).
using System;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface ISourceHelper
    {
    }
}
