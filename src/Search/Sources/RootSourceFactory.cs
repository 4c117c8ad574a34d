/*
 * Picks how a root source is made for a location. It first derives a display name from the path.
 * If the search already has a source for that path, that source is returned. Otherwise each type
 * factory is asked in collection order, and the first that supports the location builds the
 * source. If none does, NotSupportedException is thrown.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class RootSourceFactory : IRootSourceFactory
    {
        private readonly IRootSourceHelper _rootSourceHelper;
        private readonly IReadOnlyCollection<IRootSourceTypeFactory> _rootSourceFactories;

        public RootSourceFactory(
            IReadOnlyCollection<IRootSourceTypeFactory> rootSourceFactories, 
            IRootSourceHelper rootSourceHelper)
        {
            Contract.RequireNotNull(rootSourceFactories, nameof(rootSourceFactories));
            // At least one type factory is required, since dispatch with none would always throw.
            Contract.RequireNotNullOrEmpty(rootSourceFactories, nameof(rootSourceFactories));
            Contract.RequireNotNull(rootSourceHelper, nameof(rootSourceHelper));

            _rootSourceFactories = rootSourceFactories;
            _rootSourceHelper = rootSourceHelper;
        }

        public ISource CreateRootSource(ISearchInformation searchInfo, ISearchDefinition searchDef, IRootSourceLocationInfo locationInfo, IRootSourceLocation rootSourceLocation, CreateSourceForPath createSourceForPath)
        {
            var sourceNameForPath = _rootSourceHelper.GetSourceNameForPath(rootSourceLocation.Location);

            // The name is blank when the location is a bare drive root, for example "C:\" with
            // DriveLabel "C". The full location is then used as the name.
            if (string.IsNullOrWhiteSpace(sourceNameForPath) && rootSourceLocation.Location == locationInfo.DriveLabel + ":\\")
            {
                sourceNameForPath = rootSourceLocation.Location;
            }

            // Checking for an existing source before dispatch stops the same path being added
            // twice.
            if (searchInfo.SourceExists(rootSourceLocation.Location))
            {
                return searchInfo.GetSourceByPath(rootSourceLocation.Location);
            }

            // Order matters: when more than one factory supports a location, the first one wins.
            foreach (var factory in _rootSourceFactories)
            {
                if (factory.IsSourceTypeSupported(rootSourceLocation, searchInfo))
                {
                    return factory.CreateSource(rootSourceLocation, searchInfo, searchDef, locationInfo, rootSourceLocation.Location, sourceNameForPath, createSourceForPath);
                }
            }

            throw new NotSupportedException($"Root Source Type: {rootSourceLocation.LocationSourceType} was not supported by any {nameof(IRootSourceTypeFactory)}");
        }
    }
}
