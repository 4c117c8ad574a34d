/*
 * Turns a user-selected root location into a search definition: either a plain files-and-folders
 * definition, or an acquisition definition that images the selected paths. For acquisition it
 * rebuilds full paths from the location's drive label, asks the helper for a device limited to
 * those files and folders, and passes that device with the case's output folder, notes and
 * examiner to the acquisition factory using the "F&F" imaging option.
 */
using Zaldaro.Application.Search.Locations;
using Zaldaro.Imager.Application.ActivityLogging;
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Filesystems.Configurations.Ntfs.Collect;
using Zaldaro.Imager.Imaging;
using Zaldaro.Utilities.FileSystem;
using System.Linq;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <inheritdoc />
    public sealed class FileFolderSearchDefinitionFactory : IFileFolderSearchDefinitionFactory
    {
        private readonly IAcquireImagingSearchDefinitionFactory _acquireImagingSearchDefinitionFactory;
        private readonly IImageTypeFilter _imageTypeFilter;
        private readonly IFileFolderSearchDefinitionFactoryHelper _fileFolderSearchDefinitionFactoryHelper;

        public FileFolderSearchDefinitionFactory(IAcquireImagingSearchDefinitionFactory acquireImagingSearchDefinitionFactory,
                                                 IImageTypeFilter imageTypeFilter,
                                                 IFileFolderSearchDefinitionFactoryHelper fileFolderSearchDefinitionFactoryHelper)
        {
            _acquireImagingSearchDefinitionFactory = acquireImagingSearchDefinitionFactory;
            _imageTypeFilter = imageTypeFilter;
            _fileFolderSearchDefinitionFactoryHelper = fileFolderSearchDefinitionFactoryHelper;
        }

        /// <inheritdoc />
        public ISearchDefinition Create(ILocationInfo locationInfo, System.Guid sourceEvidenceId)
        {
            // The definition is marked as user selected and takes the location's decryption
            // context and the given source evidence id.
            return new SearchDefinition(SearchDefType.FilesAndFolders)
            {
                LocationInfo = locationInfo,
                UserSelected = true,
                SourceEvidenceId = sourceEvidenceId,
                DecryptionContext = locationInfo.DecryptionContext
            };
        }

        /// <inheritdoc />
        public IAcquireImagingSearchDefinition GetAcquireSearchDefinition(ILocationInfo locationInfo, Application.Ief.Case.ICaseInfo caseInfo)
        {
            var filePaths = new System.Collections.Generic.List<string>();
            // The location must be an IRootSourceLocationInfo; any other kind fails this cast with
            // an InvalidCastException.
            foreach (var path in ((IRootSourceLocationInfo)locationInfo).Path)
            {
                if (((IRootSourceLocationInfo)locationInfo).DriveLabel.Length > 1)
                {
                    //Mac, Android, and iOS acquisitions have a "file parth" of "//" and a drive label of the ROOT of the device
                    filePaths.Add(PathHelper.CombinePaths(locationInfo.CaseSourcePath, path));
                }
                else
                {
                    // A single-letter label is made into a drive root, so label "E" and path
                    // "Docs" give "E:\" joined with "Docs".
                    var root = $@"{((IRootSourceLocationInfo)locationInfo).DriveLabel}:\";
                    filePaths.Add(PathHelper.CombinePaths(root, path));
                }
            }

            // The helper returns null when no attached device matches the root of the paths.
            var device = _fileFolderSearchDefinitionFactoryHelper.GetFileFolderDevice(filePaths);

            // The image goes to the case's acquire-image folder under its acquire-image path, and
            // First throws an InvalidOperationException when the options filtered for the device
            // contain no "F&F" entry.
            return _acquireImagingSearchDefinitionFactory.Create(
                device,
                System.IO.Path.Combine(caseInfo.AcquireImagePath, caseInfo.AcquireImageFolder),
                caseInfo.Notes,
                caseInfo.ExaminerName,
                locationInfo.EvidenceNumber,
                _imageTypeFilter.FilterImagerOptions(device).First(x => x.DeviceImagerInfo.ShortName == "F&F"),
                SearchLevel.UserSelected,
                ((IRootSourceLocationInfo)locationInfo).Platform);
        }
    }
}
