/*
 * An immutable bundle of a file, its search information and the hunt statuses to apply, with no
 * behavior of its own; all three values are set once in the constructor.
 */
using DiscUtils;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class ReturnQueueWorkItem
    {
        public ReturnQueueWorkItem(IFile file, SearchInformation searchInfo,
            IReadOnlyCollection<HuntStatusId> huntStatuses)
        {
            File = file;
            SearchInfo = searchInfo;
            HuntStatuses = huntStatuses;
        }

        public IFile File { get; }
        public SearchInformation SearchInfo { get; }
        public IReadOnlyCollection<HuntStatusId> HuntStatuses { get; }
    }
}
