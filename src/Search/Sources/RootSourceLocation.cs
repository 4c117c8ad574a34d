/*
 * Holds, as an immutable value, a root location's path, the source type of the location itself and
 * the source type of the container around it.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class RootSourceLocation : IRootSourceLocation
    {
        public RootSourceLocation(string location, SourceType locationSourceType, SourceType containerSourceType)
        {
            Location = location;
            LocationSourceType = locationSourceType;
            ContainerSourceType = containerSourceType;
        }

        public string Location { get; }

        public SourceType LocationSourceType { get; }

        public SourceType ContainerSourceType { get; }
    }
}
