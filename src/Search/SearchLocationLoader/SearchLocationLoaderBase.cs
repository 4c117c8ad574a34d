/*
 * Abstract base that implements ISearchLocationLoader with three abstract members and leaves all
 * behaviour to the derived loaders.
 */
using DiscUtils;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.Search.SearchLocationLoader
{
    using Zaldaro.Axiom.Platform.Api;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public abstract class SearchLocationLoaderBase : ISearchLocationLoader
    {
        /// <summary>
        /// In the loaders shown, IsResponsibleFor checks only platform flags and the extension,
        /// while CanHandle calls it first and then reads the file.
        /// </summary>
        public abstract bool IsResponsibleFor(Platform platform, string filePath);
        public abstract bool CanHandle(Platform platform, string filePath);
        public abstract Task<IEnumerable<ILocationInfo>> CreateLocationInfo(string filePath, Platform platform, IFileSystem fileSystem, CancellationToken cancellationToken);
    }
}
