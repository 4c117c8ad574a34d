/*
 * Extends ISearchDefinitionFactory with two image builders, one for iOS and one for Android. Each
 * takes an image path, a temp folder, paths and a search level.
 */
using System.Collections.Generic;
using Zaldaro.Application.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface IMobileSearchDefinitionFactory : ISearchDefinitionFactory
    {
        /// <summary>
        /// The iOS builder also takes an IKeychainLocationInfo and an IIosBackupLocationInfo.
        /// </summary>
        ISearchDefinition CreateForIosImage( string pathToImage,
            string tempFolder,
            IEnumerable<string> paths,
            SearchLevel searchLevel,
            IKeychainLocationInfo keychainLocationInfo,
            IIosBackupLocationInfo keychainLocationInfoProxy);

        /// <summary>
        /// The Android builder mirrors the iOS one with an IKeystoreLocationInfo and an
        /// IAndroidBackupLocationInfo.
        /// </summary>
        ISearchDefinition CreateForAndroidImage(string pathToImage,
            string tempFolder,
            IEnumerable<string> paths,
            SearchLevel searchLevel,
            IKeystoreLocationInfo keystoreLocationInfo,
            IAndroidBackupLocationInfo keystoreLocationInfoProxy);
    }
}
