/*
 * Declares two SearchStream overloads: one without a range, whose ownership defaults to Dispose,
 * and one with a start offset and length that needs ownership passed explicitly.
 */
using DiscUtils;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Application.Ief.Api.Search;
using System.Collections.Generic;
using System.IO;

namespace Zaldaro.Engine.Common.Search
{
	public interface IStreamSearcher
	{
		void SearchStream(Stream stream, IFile file, ISearchInformation searchInfo, IReadOnlyCollection<HuntStatusId> huntStatuses, Ownership ownership = Ownership.Dispose);

		void SearchStream(Stream stream, IFile file, ISearchInformation searchInfo, long startOffset, long length, IReadOnlyCollection<HuntStatusId> huntStatuses, Ownership ownership);
	}
}
