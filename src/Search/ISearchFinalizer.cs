/*
 * Declares the step that ends a scan. FinalizeScan takes a case writer factory, configuration,
 * scan definition, output folder, start time, preprocessing results and a notes factory. The
 * finalizer exposes a CaseIndexingStarted event and a Completed event, and Completed carries
 * IScanCompletedEventArgs.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Analytics;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Common.Search.Profiling.Performance;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Io.Filesystems.Api;
using Zaldaro.Matching.Api;
using Zaldaro.Threading.Tasks;
using Zaldaro.Utilities;
using Zaldaro.Logging;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Axiom.Api.Translators;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISearchFinalizer
	{
		event EventHandler<EventArgs> CaseIndexingStarted;

		event EventHandler<IScanCompletedEventArgs> Completed;

		/// <summary>
		/// The output folder and start time are passed as separate arguments, the same pair of
		/// values that IScanContext exposes.
		/// </summary>
		void FinalizeScan(
			ICaseWriterFactory caseWriterFactory,
			ISearchApplicationConfig searchApplicationConfig,
			IScanDefinition scanDefinition,
			string outputFolder,
			DateTime startTime,
			IEnumerable<IPreProcessingResult> preProcessingResults,
			IScanCompleteNotesFactory scanCompleteNotesFactory);
	}
}
