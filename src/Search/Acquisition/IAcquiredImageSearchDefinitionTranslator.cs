/*
 * Declares one void operation that takes an acquire imaging definition, a set of search
 * definitions for the image, imaging settings and an options manager.
 */
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Artifacts.Options;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
	public interface IAcquiredImageSearchDefinitionTranslator
	{
		void Translate(IAcquireImagingSearchDefinition acquireDefinition, IEnumerable<ISearchDefinition> newDefinitionsforImage, ISearchEngineDeviceImagingSettings deviceImagingSettings, IOptionsManager platformSearchOptionsManagers);
	}
}
