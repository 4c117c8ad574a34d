/*
 * Base for loaders that mount logical image containers. It holds a temporary-path callback and a
 * file system factory and exposes one helper that opens a container; derived loaders call it with
 * the container path and treat a null result as a load failure.
 */
using DiscUtils;

namespace Zaldaro.Engine.Common.Search.SearchLocationLoader
{
    using System;
    using System.Threading.Tasks;

    public abstract class LogicalSearchLocationLoaderBase : SearchLocationLoaderBase
    {
        private readonly Func<string> _getTemporaryPathCallback;
        private readonly ILogicalImageFileSystemFactory _logicalImageFileSystemFactory;

        protected LogicalSearchLocationLoaderBase(Func<string> getTemporaryPathCallback,
            ILogicalImageFileSystemFactory logicalImageFileSystemFactory)
        {
            _getTemporaryPathCallback = getTemporaryPathCallback;
            _logicalImageFileSystemFactory = logicalImageFileSystemFactory;
        }

        protected async Task<IFileSystem> GetLogicalImageContainerFileSystem(string filePath)
        {
            // Assigned through the out parameter inside the lambda; it stays null if TryCreate
            // reports failure.
            IFileSystem fileSystem = null;
            var result =
                await Task.Run(() => _logicalImageFileSystemFactory.TryCreate(filePath,
                    _getTemporaryPathCallback.Invoke(), out fileSystem));

            if (!result)
            {
                return null;
            }

            return fileSystem;
        }
    }
}
