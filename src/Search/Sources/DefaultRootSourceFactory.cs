/*
 * The fallback factory reports every location as supported. It creates a new root source whose
 * value, display name and path are all the sourceLocation string, and registers it under the
 * location. It tags the source with the scan platform, with a credential store path for Android or
 * iOS backups whose keystore or keychain lies outside the image, and with original-location
 * attributes for images.
 */
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class DefaultRootSourceFactory : IRootSourceTypeFactory
    {
        private readonly IManagerProvider _managerProvider;
        private readonly IEngineTranslator<ScanPlatformType, Platform> _scanPlatformTranslator;

        public DefaultRootSourceFactory(IManagerProvider managerProvider, IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(scanPlatformTranslator, nameof(scanPlatformTranslator));

            _managerProvider = managerProvider;
            _scanPlatformTranslator = scanPlatformTranslator;
        }

        public bool IsSourceTypeSupported(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo)
        {
            // Returns true for every location, so this factory accepts any root source location.
            return true;
        }

        public ISource CreateSource(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo, ISearchDefinition searchDef, IRootSourceLocationInfo locationInfo,
            string location, string sourceLocation, CreateSourceForPath createSourceForPath)
        {
            // Unlike the container-image factory, this does not check ExploredSources first, so
            // each call adds a new root source.
            var source = _managerProvider.Source.AddRootSource(rootSourceLocation.LocationSourceType, sourceLocation,
                                                               sourceLocation, sourceLocation);

            _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.ScanPlatformType,
                                                       ((int)_scanPlatformTranslator.ToApiType(locationInfo.Platform)).ToString());
            searchInfo.ScanInformation.ExploredSources.AddSource(rootSourceLocation.Location, source);

            // The checks are chained with else if, so at most one credential store path is added.
            // A backup gets one only when its keystore or keychain is outside the image and the
            // path is non-empty.
            if (locationInfo is IAndroidBackupLocationInfo androidBackupLocationInfo
                && !androidBackupLocationInfo.IsKeystoreFileLocatedInsideTheImage
                && !string.IsNullOrEmpty(androidBackupLocationInfo.KeystorePath))
            {
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.CredentialStorePath, androidBackupLocationInfo.KeystorePath );
            }
            else if (locationInfo is IIosBackupLocationInfo iosBackupLocationInfo
                && !iosBackupLocationInfo.IsKeychainLocatedInsideTheImage
                && !string.IsNullOrEmpty(iosBackupLocationInfo.KeychainPath))
            {
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.CredentialStorePath, iosBackupLocationInfo.KeychainPath);
            }

            // Image roots record the directory that holds the image file. The relative image path
            // is added only when non-empty, and it is read from the search definition's location
            // info rather than from the locationInfo parameter.
            if (rootSourceLocation.LocationSourceType == SourceType.Image)
            {
                var sourcePath = PathHelper.GetDirectoryFromPath(rootSourceLocation.Location);
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.OriginalLocation, sourcePath);
                if (!string.IsNullOrEmpty(searchDef.LocationInfo.RelativeImagePath))
                {
                    _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.RelativeOriginalLocation, searchDef.LocationInfo.RelativeImagePath);
                }
            }

            return source;
        }
    }
}
