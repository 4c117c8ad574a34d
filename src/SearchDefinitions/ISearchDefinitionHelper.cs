/*
 * Declares two helpers: one loads the file system for a definition using temp and case output
 * folders, the other updates keychain proxy locations across a collection.
 */
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface ISearchDefinitionHelper
    {
        void LoadFileSystem(ISearchDefinition searchDefinition, string tempFolderPath, string caseOutputDirectory);
        void UpdateFileSystemForKeychainProxyLocations(ICollection<ISearchDefinition> searchDefinitions);
    }
}
