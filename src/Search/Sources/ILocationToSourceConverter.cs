using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Search.Sources
{
    /// <summary>
    ///     Helper class to convert root source locations by wrapping them into a source
    /// </summary>
    public interface ILocationToSourceConverter
    {
        /// <summary>
        /// Returns an optional: empty when no source is created for the location; the explored
        /// collection is passed so a location already seen is not wrapped twice.
        /// </summary>
        IOptional<ISource> CreateSourceForLocation(ISource parent, IExploredSourceCollection<ISource> exploredSources,
            IRootSourceLocationInfo locationInfo);
    }
}
