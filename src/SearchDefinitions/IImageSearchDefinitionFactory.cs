/*
 * Declares six overloads that turn an image path into search definitions. Three follow the Try
 * pattern: they return a bool and hand back the list through an out IList. The other three return
 * an IEnumerable directly. Every overload takes the image path, temp folder, platform, search
 * level, search-type collection, paths and source evidence id. The larger overloads add a
 * credential store path, a flag for whether that store is inside the image, and a decryption
 * context. One overload also adds a logicalImageOnly flag.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Engine.Common.SearchDefinitions {
    /// <summary>
    ///     Creates search definitions for a given image.
    ///
    ///     May create multiple search definitions if multiple volumes exist within the image.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         This is used to glean an understanding of the volumes on a source drive and translate these into discrete
    ///         search definitions.
    ///     </para>
    /// </remarks>
    public interface IImageSearchDefinitionFactory {

        /// <summary>
        /// The smallest Try overload has no credential store and no decryption context. C# requires
        /// searchDefinitions to be assigned on every return, so check the bool before using the
        /// list.
        /// </summary>
        bool TryCreateSearchDefinitions(
            string pathToImage,
            string tempFolderPath,
            Platform platform,
            SearchLevel searchLevel,
            IReadOnlyCollection<SearchType> searchLocations,
            IReadOnlyCollection<string> paths,
            Guid sourceEvidenceId,
            out IList<ISearchDefinition> searchDefinitions);

        /// <summary>
        /// Adds a credential store path, its in-image flag and a decryption context;
        /// sourceEvidenceId comes before decryptionContext.
        /// </summary>
        bool TryCreateSearchDefinitions(
            string pathToImage,
            string tempFolderPath,
            Platform platform,
            SearchLevel searchLevel,
            IReadOnlyCollection<SearchType> searchLocations,
            IReadOnlyCollection<string> paths,
            string credentialStorePath,
            bool isCredentialStoreLocatedInsideTheImage,
            Guid sourceEvidenceId,
            IDecryptionContext decryptionContext,
            out IList<ISearchDefinition> searchDefinitions);


        /// <summary>
        /// The previous Try overload plus logicalImageOnly, the only overload with that flag,
        /// placed just before the out list.
        /// </summary>
        bool TryCreateSearchDefinitions(
            string pathToImage,
            string tempFolderPath,
            Platform platform,
            SearchLevel searchLevel,
            IReadOnlyCollection<SearchType> searchLocations,
            IReadOnlyCollection<string> paths,
            string credentialStorePath,
            bool isCredentialStoreLocatedInsideTheImage,
            Guid sourceEvidenceId,
            IDecryptionContext decryptionContext,
            bool logicalImageOnly,
            out IList<ISearchDefinition> searchDefinitions);


        /// <summary>
        /// Returns an enumerable and takes a decryption context but no credential store; the
        /// decryption context is the last parameter.
        /// </summary>
        IEnumerable<ISearchDefinition> CreateSearchDefinitions(
            string pathToImage,
            string tempFolderPath,
            Platform platform,
            SearchLevel searchLevel,
            IReadOnlyCollection<SearchType> searchLocations,
            IReadOnlyCollection<string> paths,
            Guid sourceEvidenceId,
            IDecryptionContext decryptionContext);

        /// <summary>
        /// The smallest returning overload, with the same inputs in the same order as the first Try
        /// overload.
        /// </summary>
        IEnumerable<ISearchDefinition> CreateSearchDefinitions(
            string pathToImage,
            string tempFolderPath,
            Platform platform,
            SearchLevel searchLevel,
            IReadOnlyCollection<SearchType> searchLocations,
            IReadOnlyCollection<string> paths,
            Guid sourceEvidenceId);

        /// <summary>
        /// Returning counterpart of the second Try overload, with identical parameters in identical
        /// order.
        /// </summary>
        IEnumerable<ISearchDefinition> CreateSearchDefinitions(
            string pathToImage,
            string tempFolderPath,
            Platform platform,
            SearchLevel searchLevel,
            IReadOnlyCollection<SearchType> searchLocations,
            IReadOnlyCollection<string> paths,
            string credentialStorePath,
            bool isCredentialStoreLocatedInsideTheImage,
            Guid sourceEvidenceId,
            IDecryptionContext decryptionContext);
    }
}
