/*
 * Declares the payload of ISearchFinalizer.Completed, bundling the case writer, configuration,
 * output path, scan definition, application settings, artifact hit tallies, completion details and
 * case summary.
 */
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Model.Case;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Common.Case;

namespace Zaldaro.Engine.Common.Search
{
	public interface IScanCompletedEventArgs
	{
		ICaseWriter CaseWriter { get; }

		ISearchApplicationConfig SearchApplicationConfig { get; }

		string OutputPath { get; }

		IScanDefinition ScanDefinition { get; }

		IApplicationSettings ApplicationSettings { get; }

		IArtifactHits ArtifactHits { get; }

		IScanCompleteDetails ScanCompleteDetails { get; }

		ICaseSummary CaseSummary { get; }
	}
}
