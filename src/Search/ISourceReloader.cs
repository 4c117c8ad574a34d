/*
 * Declares three reload calls over search information and a definition: one reloads sources for
 * the given evidence, one returns a root source with its evidence as a tuple, and one returns a
 * memory source.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISourceReloader
	{
		void ReloadSources(ISearchInformation searchInfo, ISearchDefinition searchDef, ISourceEvidence sourceEvidence);

		(ISource rootSource, ISourceEvidence sourceEvidence) ReloadRootSource(ISearchInformation searchInfo, ISearchDefinition searchDef);

		ISource ReloadMemorySource(ISearchInformation searchInfo, ISearchDefinition searchDef);
	}
}
