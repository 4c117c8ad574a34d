/*
 * Creates or reuses the root source for a file or folder location when the search itself runs over
 * a network location. A file that nested-container detection recognizes is recorded as a
 * file-system source instead of a plain file. The explored-source collection acts as a cache keyed
 * by location. A location already in it is reused, with its scan platform attribute possibly
 * reset. A new location gets a root source with attributes, a source evidence entry in the case
 * info and a path-keyed evidence registration.
 */
using Zaldaro.Analytics;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Disk;
using Zaldaro.Utilities.Helpers;
using System;
using System.Linq;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class NetworkLocationRootSourceFactory : IRootSourceTypeFactory
    {
        private readonly ICaseInfo _caseInfo;
        private readonly IScan _scan;
        private readonly IManagerProvider _managerProvider;
        private readonly IEngineTranslator<ScanPlatformType, Platform> _scanPlatformTranslator;
        private readonly INestedContainerManager _nestedContainerManager;
        private readonly IRootSourceHelper _rootSourceHelper;
        private readonly ITempFileManager _tempFileManager;

        public NetworkLocationRootSourceFactory(IManagerProvider managerProvider, IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator, ICaseInfo caseInfo, IScan scan, INestedContainerManager nestedContainerManager, IRootSourceHelper rootSourceHelper, ITempFileManager tempFileManager)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(scanPlatformTranslator, nameof(scanPlatformTranslator));
            Contract.RequireNotNull(rootSourceHelper, nameof(rootSourceHelper));
            Contract.RequireNotNull(caseInfo, nameof(caseInfo));
            Contract.RequireNotNull(scan, nameof(scan));
            Contract.RequireNotNull(nestedContainerManager, nameof(nestedContainerManager));
            Contract.RequireNotNull(tempFileManager, nameof(tempFileManager));

            _managerProvider = managerProvider;
            _scanPlatformTranslator = scanPlatformTranslator;
            _caseInfo = caseInfo;
            _scan = scan;
            _nestedContainerManager = nestedContainerManager;
            _rootSourceHelper = rootSourceHelper;
            _tempFileManager = tempFileManager;
        }

        /// <summary>
        /// All three conditions must hold: the location is a file or folder, its container is not a
        /// file system, and the search source is a network location.
        /// </summary>
        public bool IsSourceTypeSupported(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo)
        {
            return rootSourceLocation.IsFileOrFolderLocation() && rootSourceLocation.ContainerSourceType != SourceType.FileSystem && searchInfo.SourceType == SourceType.NetworkLocation;
        }

        public ISource CreateSource(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo, ISearchDefinition searchDef, IRootSourceLocationInfo locationInfo, string location, string sourceLocation, CreateSourceForPath createSourceForPath)
        {
            string initialSource = searchInfo.InitialSource;
            ISource rootSource;

            DiscUtils.IFile file = null;
            SourceType sourceType = rootSourceLocation.LocationSourceType;
            // If the search has no file system, the null-conditional yields null, the comparison
            // with true fails, and detection is skipped.
            if (sourceType == SourceType.File && searchInfo.FileSystem?.TryGetFile(location, out file) == true)
            {
                // The temporary directory serves only the detection call and is disposed right
                // after it.
                using (var tempDir = _tempFileManager.CreateDirectory())
                {
                    BacklogItem detectResult = _nestedContainerManager.Detect(file, searchDef, searchInfo, tempDir.DirectoryPath);
                    // Any detection result other than BacklogItem.None marks the location as a
                    // container, so the root source is created as a file system.
                    if (detectResult != BacklogItem.None)
                    {
                        sourceType = SourceType.FileSystem;
                    }
                }
            }

            if (searchInfo.ScanInformation.ExploredSources.Contains(location))
            {
                rootSource = searchInfo.ScanInformation.ExploredSources.GetSourceByPath(location);
                // All is true for a source with no attributes, so such a source also gets its
                // platform reset. When every attribute passes the platform check, the platform
                // attribute is set to the API value translated from Platform.Unknown.
                if (_managerProvider.Source.GetSourceAttributes(rootSource).All(x => _rootSourceHelper.CheckValidMobileOrComputerPlatform(x.Value, locationInfo.Platform)))
                {
                    _managerProvider.Source.UpdateSourceAttribute(rootSource, SourceAttributeType.ScanPlatformType.ToString(), ((int)_scanPlatformTranslator.ToApiType(Platform.Unknown)).ToString());
                }
            }
            else
            {
                string rootSourcePath = PathHelper.CombinePaths(initialSource, location);
                rootSource = _managerProvider.Source.AddRootSource(sourceType, sourceLocation, rootSourcePath, _rootSourceHelper.FormatRootSourcePath(location, searchInfo));
                // OriginalLocation holds the directory part of the combined path plus a trailing
                // backslash.
                _managerProvider.Source.AddSourceAttribute(rootSource, SourceAttributeType.OriginalLocation, PathHelper.GetDirectoryFromPath(rootSourcePath) + "\\");
                _managerProvider.Source.AddSourceAttribute(rootSource, SourceAttributeType.ScanPlatformType, ((int)_scanPlatformTranslator.ToApiType(locationInfo.Platform)).ToString());
                
                // The source must be registered before the GetPathBySource call below, which looks
                // its path up in this collection.
                searchInfo.ScanInformation.ExploredSources.AddSource(location, rootSource);
                
                ISourceEvidence sourceEvidence = _managerProvider.Source.CreateSourceEvidence(rootSource, searchInfo.EvidenceNumber, location, searchDef.SearchingMode, _scan, searchDef.SourceEvidenceId);
                _managerProvider.Source.AddToCaseInfo(_caseInfo, sourceEvidence);

                string path = searchInfo.ScanInformation.ExploredSources.GetPathBySource(rootSource);
                // An evidence entry already held under the same path is kept, and the new one is
                // not registered.
                if (!searchInfo.ScanInformation.ExploredSourceEvidences.Contains(path))
                {
                    searchInfo.ScanInformation.ExploredSourceEvidences.AddSourceEvidence(path, sourceEvidence);
                }
            }

            return rootSource;
        }
    }
}
