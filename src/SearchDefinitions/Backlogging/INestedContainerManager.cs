/*
 * Declares backlog setup for a batch of files, which returns an IBacklogResult, and detection of
 * the BacklogItem for one file using a temp folder.
 */
using System.Collections.Generic;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.SearchDefinitions.Backlogging
{
    public interface INestedContainerManager
    {
        IBacklogResult SetupBacklogItems(ICaseWriter caseWriter, IEnumerable<IFile> files, ISearchDefinition searchDef, ISearchInformation searchInfo);
        /// <summary>
        /// The result is a flags value, so it may combine bits, for example Zip | Tar gives 0x14.
        /// </summary>
        BacklogItem Detect(IFile file, ISearchDefinition searchDef, ISearchInformation searchInfo, string tempFolderPath);
    }
}
