// Stand-in for Zaldaro.Axiom.Common.Api.Sources.ISpecialSourceRepository, from an assembly that cannot be had here.
using System;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Axiom.Common.Api.Sources
{
    /// <summary>Well-known sources, found by a fixed id.</summary>
    public interface ISpecialSourceRepository
    {
        bool HasSource(Guid guid);

        ISource ResolveSource(Guid guid, ISearchInformation searchInformation);
    }
}
