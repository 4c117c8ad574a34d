/*
 * Declares a loader with two boolean checks on a platform and file path, and an asynchronous
 * method that builds location infos from a path over a DiscUtils file system, cancellable by
 * token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DiscUtils;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Manager;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.Search.SearchLocationLoader {
    public interface ISearchLocationLoader {
        bool IsResponsibleFor(Platform platform, string filePath);
        bool CanHandle(Platform platform, string filePath);
        Task<IEnumerable<ILocationInfo>> CreateLocationInfo(string filePath, Platform platform, IFileSystem fileSystem, CancellationToken cancellationToken);
    }
}
