namespace Zaldaro.Engine.Common.SearchDefinitions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Zaldaro.Application.Ief.Case;
    using Zaldaro.Application.Search;
    using Zaldaro.Application.Search.Locations;
    using Zaldaro.Contracts;
    using DiscUtils;
    using Zaldaro.Utilities.Monads;

    /// <summary>
    /// Class responsible for building <see cref="ISearchDefinition" /> instances from mobile sources.
    /// </summary>
    public sealed class MobileSearchDefinitionFactory : IMobileSearchDefinitionFactory, ISearchDefinitionFactory
    {
        private readonly ILocationInfoFactory _locationInfoFactory;

        private readonly ILogicalImageFileSystemFactory _logicalImageFileSystemFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileSearchDefinitionFactory"/> class.
        /// </summary>
        /// <param name="locationInfoFactory"><see cref="ILocationInfoFactory"/>.</param>
        /// <param name="logicalImageFileSystemFactory"><see cref="ILogicalImageFileSystemFactory"/>.</param>
        public MobileSearchDefinitionFactory(ILocationInfoFactory locationInfoFactory, ILogicalImageFileSystemFactory logicalImageFileSystemFactory)
        {
            Contract.RequireNotNull(locationInfoFactory, nameof(locationInfoFactory));
            Contract.RequireNotNull(logicalImageFileSystemFactory, nameof(logicalImageFileSystemFactory));

            this._locationInfoFactory = locationInfoFactory;
            this._logicalImageFileSystemFactory = logicalImageFileSystemFactory;
        }

        /// <see cref="ISearchDefinitionFactory.Create(Zaldaro.Application.Search.Locations.ILocationInfo, System.Guid)"/>
        [Obsolete("Please call one of the more specific methods instead", true)]
        public ISearchDefinition Create(ILocationInfo locationInfo, Guid sourceEvidenceId)
        {
            // Always throws. The error-level Obsolete attribute only stops direct calls to this
            // class; a call made through ISearchDefinitionFactory still compiles and reaches this
            // line.
            throw new NotSupportedException("Please call one of the more specific methods instead");
        }

        /// <summary>
        /// Creates an <see cref="ISearchDefinition" /> from an iOS image file.
        /// </summary>
        /// <param name="pathToImage">Path to the image file.</param>
        /// <param name="tempFolder">Path to a folder to use for temporary files.</param>
        /// <param name="paths">Paths within the file system to search.</param>
        /// <param name="searchLevel">The level of search to perform on a new instance of <see cref="ISearchDefinition" />.</param>
        /// <param name="keychainLocationInfo">Location of keychain for the iOS image.</param>
        /// <param name="keychainLocationInfoProxy">Location of keychain for the iOS image.</param>
        /// <returns>A new instance of <see cref="ISearchDefinition" /> or null.</returns>
        public ISearchDefinition CreateForIosImage(
            string pathToImage,
            string tempFolder,
            IEnumerable<string> paths,
            SearchLevel searchLevel,
            IKeychainLocationInfo keychainLocationInfo,
            IIosBackupLocationInfo keychainLocationInfoProxy)
        {
            // Arguments are checked before the image is opened, so a bad call does no file-system
            // or temp-folder work. This iOS path and the Android path below follow the same order
            // and should be kept in step.
            Contract.RequireNotNullOrWhiteSpace(pathToImage, nameof(pathToImage));
            Contract.RequireNotNullOrWhiteSpace(tempFolder, nameof(tempFolder));
            Contract.RequireNotNull(paths, nameof(paths));
            // paths is enumerated twice, once by Any here and once by ToList below, so a lazily
            // generated sequence must yield the same items both times.
            Contract.Require(paths.Any(), $"{nameof(paths)} must have at least one item.");

            // Any exception from opening the image becomes a null return rather than propagating,
            // so callers must check the result for null.
            if (!TryGetFileSystemFromImage(
                pathToImage,
                tempFolder,
                out IOptional<IFileSystem> fileSystem))
            {
                return null;
            }

            // ToList passes a snapshot of paths, so later changes to the caller's collection are
            // not seen by the location info.
            var locationInfo = _locationInfoFactory.CreateForIosBackupImage(
                fileSystem.Value,
                pathToImage,
                pathToImage,
                paths.ToList(),
                keychainLocationInfo,
                keychainLocationInfoProxy);

            // Every definition built here is a files-and-folders search marked as user-selected.
            // Only the search level varies, taken from the caller.
            return new SearchDefinition(SearchDefType.FilesAndFolders)
            {
                LocationInfo = locationInfo,
                UserSelected = true,
                SearchLevel = searchLevel,
            };
        }

        /// <summary>
        /// Creates an <see cref="ISearchDefinition" /> from an android backup image file.
        /// </summary>
        /// <param name="pathToImage">Path to the image file.</param>
        /// <param name="tempFolder">Path to a folder to use for temporary files.</param>
        /// <param name="paths">Paths within the file system to search.</param>
        /// <param name="searchLevel">The level of search to perform on a new instance of <see cref="ISearchDefinition" />.</param>
        /// <param name="keystoreLocationInfo">Location of keystore for the android image.</param>
        /// <param name="keystoreLocationInfoProxy">Location of keystore for the android image.</param>
        /// <returns>A new instance of <see cref="ISearchDefinition" /> or null.</returns>
        public ISearchDefinition CreateForAndroidImage(
            string pathToImage,
            string tempFolder,
            IEnumerable<string> paths,
            SearchLevel searchLevel,
            IKeystoreLocationInfo keystoreLocationInfo,
            IAndroidBackupLocationInfo keystoreLocationInfoProxy)
        {
            // Same checks and order as CreateForIosImage; only the location-info call and the
            // keystore arguments differ.
            Contract.RequireNotNullOrWhiteSpace(pathToImage, nameof(pathToImage));
            Contract.RequireNotNullOrWhiteSpace(tempFolder, nameof(tempFolder));
            Contract.RequireNotNull(paths, nameof(paths));
            Contract.Require(paths.Any(), $"{nameof(paths)} must have at least one item.");

            if (!TryGetFileSystemFromImage(
                pathToImage,
                tempFolder,
                out IOptional<IFileSystem> fileSystem))
            {
                return null;
            }

            var locationInfo = this._locationInfoFactory.CreateForAndroidBackupImage(
                fileSystem.Value,
                pathToImage,
                pathToImage,
                paths.ToList(),
                keystoreLocationInfo,
                keystoreLocationInfoProxy);

            return new SearchDefinition(SearchDefType.FilesAndFolders)
            {
                LocationInfo = locationInfo,
                UserSelected = true,
                SearchLevel = searchLevel,
            };
        }

        /// <summary>
        /// Turns any exception thrown while opening the image into a false result. On true,
        /// fileSystem always holds the opened file system; on false, it is None and the callers
        /// return null.
        /// </summary>
        private bool TryGetFileSystemFromImage(
            string pathToImage,
            string tempFolderPath,
            out IOptional<IFileSystem> fileSystem)
        {
            try
            {
                var output = this._logicalImageFileSystemFactory.Create(pathToImage, tempFolderPath);
                fileSystem = Optional.Some(output);
            }
            catch (Exception)
            {
                // An out parameter must be assigned on every path, including the failure path.
                fileSystem = Optional.None<IFileSystem>();
                return false;
            }

            return true;
        }
    }
}
