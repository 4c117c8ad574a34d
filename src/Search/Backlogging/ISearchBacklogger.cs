/*
 * Declares RunBacklogging in two overloads that differ only in how files and directories are
 * given: as string paths or as DiscUtils file and directory objects. Both return an
 * IBackloggingResult.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using System.Collections.Generic;
using DiscUtils;

namespace Zaldaro.Engine.Common.Search.Backlogging
{
	public interface ISearchBacklogger
	{
		IBackloggingResult RunBacklogging(ICaseWriter caseWriter, ISearchInformation searchInfo, ISearchDefinition searchDef, IEnumerable<string> files, IEnumerable<string> directories);

		IBackloggingResult RunBacklogging(ICaseWriter caseWriter, ISearchInformation searchInfo, ISearchDefinition searchDef, List<IFile> files, List<IDirectory> directories);
	}
}
