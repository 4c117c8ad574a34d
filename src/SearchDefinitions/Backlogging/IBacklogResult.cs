/*
 * Declares a backlog outcome: read-only collections of backlogged and skipped file system entries,
 * plus a settable error flag.
 */
using System.Collections.Generic;
using DiscUtils;

namespace Zaldaro.Engine.Common.SearchDefinitions.Backlogging
{
    public interface IBacklogResult
    {
        IReadOnlyCollection<IFileSystemEntry> BackloggedItems { get; }
        IReadOnlyCollection<IFileSystemEntry> SkipItems { get; }
        bool HasError { get; set; }
    }
}
