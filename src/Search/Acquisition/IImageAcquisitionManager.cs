/*
 * Declares a try-pattern call that returns a bool and hands back a list of search definitions
 * through an out parameter, alongside an AcquireImagingStarting event.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
	public interface IImageAcquisitionManager
    {
        event EventHandler AcquireImagingStarting;

		bool TryAcquireImages(IScanDefinition scanDefinition, ICaseOutputManager caseOutputManager, out List<ISearchDefinition> searchDefinitions);
	}
}
