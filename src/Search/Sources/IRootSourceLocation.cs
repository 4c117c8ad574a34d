using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Search.Sources
{
    /// <summary>
    ///     A temporary location holder for a root source
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Root sources can be things like directory or image paths, as well as physical drives, not just path locations,
    ///         and therefore it is inappropriate to use a string to model these locations, elsewise we loose type information
    ///         necessary
    ///         for validating the source, for example windows path can only be used with an computer source, but we don't have
    ///         access
    ///         to the originating locationInfo any other place except the point of creation, where the extra information isn't
    ///         accessable on the string.
    ///     </para>
    ///     <para>
    ///         Therefore we model this location as a temporary class for use in root source creation to wrap up this extra
    ///         information
    ///         necessary to successfully validate and create root sources.
    ///     </para>
    /// </remarks>
    public interface IRootSourceLocation
    {
        /// <summary>
        /// Path, drive or image location kept with its source types so it can be validated against
        /// the location info it came from.
        /// </summary>
        string Location { get; }
        SourceType LocationSourceType { get; }
        /// <summary>
        /// Source type of the container holding the location, which can differ from the type of the
        /// location itself.
        /// </summary>
        SourceType ContainerSourceType { get; }
    }
}
