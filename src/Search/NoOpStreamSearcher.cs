/*
 * Implements IStreamSearcher with two SearchStream overloads, one for the whole stream and one for
 * an offset range. Both return at once, without reading the stream, file or search information and
 * without acting on the ownership value, so the stream is left open.
 */
using System.Collections.Generic;
using System.IO;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api.Metadata.Ids;

namespace Zaldaro.Engine.Common.Search;

public class NoOpStreamSearcher : IStreamSearcher
{
    public void SearchStream(
        Stream stream,
        IFile file,
        ISearchInformation searchInfo,
        IReadOnlyCollection<HuntStatusId> huntStatuses,
        Ownership ownership = Ownership.Dispose)
    {
        // no op
    }

    public void SearchStream(
        Stream stream,
        IFile file,
        ISearchInformation searchInfo,
        long startOffset,
        long length,
        IReadOnlyCollection<HuntStatusId> huntStatuses,
        Ownership ownership)
    {
        // no op
    }
}
