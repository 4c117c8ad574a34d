/*
 * Declares a factory that builds one IHunterSearchManager for a set of artifacts, one aggregated
 * search platform and a platform translator.
 */
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Artifacts.Api;
using System.Collections.Generic;
using Zaldaro.Axiom.Api.Translators;

namespace Zaldaro.Engine.Common.Search.Hunter
{
	public interface IHunterSearchManagerFactory
	{
		IHunterSearchManager Create(IEnumerable<IArtifact> artifacts, Platform aggregatedSearchPlatform, IPlatformTranslator platformTranslator);
	}
}
