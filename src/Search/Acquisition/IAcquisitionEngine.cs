/*
 * Declares an engine contract in which AcquireGoTime takes case info, several acquire definitions,
 * options, output and temp folders, a cancellation token and a logger, and returns an
 * AcquisitionEngineResult. Two events, ImageVerified and AcquisitionFailed, carry a verified image
 * summary or an acquire definition.
 */
using System.Collections.Generic;
using Zaldaro.Common.Interfaces;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Application.Ief.Case;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Logging;
using Zaldaro.Utilities.Events;
using Zaldaro.Threading.Tasks;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
	public interface IAcquisitionEngine
	{
		event SimpleEventHandler<IVerifiedImageSummary> ImageVerified;
		event SimpleEventHandler<IAcquireImagingSearchDefinition> AcquisitionFailed;

		AcquisitionEngineResult AcquireGoTime(ICaseInfo caseInfo,
			IEnumerable<IAcquireImagingSearchDefinition> acquireDefinitions,
			IOptionsManager platformSearchOptionsManagers,
			string acquireOutputFolder,
			string tempFolderPath,
			ICancellationToken cancellationToken,
			ILogger deviceActivityLogger);
	}
}
