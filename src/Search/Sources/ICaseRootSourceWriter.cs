using System;
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Logging;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Guid = System.Guid;

namespace Zaldaro.Engine.Common.Search.Sources {
    /// <summary>
    /// Writers hold resources and must be disposed once the search has finished creating sources.
    /// </summary>
    public interface ICaseRootSourceWriter : IDisposable {
        /// <summary>
        /// Create the root source for the search, currently only the image file or device location
        /// </summary>
        ISource CreateRootSource(ISearchInformation searchInfo, ISearchDefinition searchDef, ILocationInfo locationInfo);
    }
}
