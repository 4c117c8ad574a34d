/*
 * Declares the call that starts a scan, given a search engine, case initializer, output manager,
 * finalizer, scan definition, a sequence of post-scan actions, options and a platform translator.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search
{
	public interface IScanManager
	{
		void StartScan(
			ISearchEngine searchEngine,
			ICaseInitializer caseInitializer,
			ICaseOutputManager caseOutputManager,
			ISearchFinalizer searchFinalizer,
			IScanDefinition scanDefinition,
			IEnumerable<Action> postScanActions,
			IOptionsManager optionsManager,
			IPlatformTranslator platformTranslator);
	}
}
