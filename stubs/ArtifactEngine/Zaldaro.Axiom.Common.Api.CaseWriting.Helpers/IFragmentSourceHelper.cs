// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IFragmentSourceHelper, from an assembly that cannot be had here.
// Resolves the searchable source a fragment was found in to its case source.
using System;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface IFragmentSourceHelper
    {
        /// <summary>The case source of the searchable source, or null when the case has none (yet).</summary>
        ISource GetSourceForSearchableSource(ISearchableSource source, ISearchInformation searchInformation);
    }
}
