using System.Collections.Generic;
using DiscUtils;

namespace Zaldaro.Engine.Common.SearchDefinitions.Backlogging
{
    /// <summary>
    /// The entries queued for later container searching and the entries to skip.
    /// </summary>
    public sealed class BacklogResult : IBacklogResult
    {
        public BacklogResult(IReadOnlyCollection<IFileSystemEntry> backloggedItems, IReadOnlyCollection<IFileSystemEntry> skipItems)
        {
            BackloggedItems = backloggedItems;
            SkipItems = skipItems;
        }

        public IReadOnlyCollection<IFileSystemEntry> BackloggedItems { get; }

        public IReadOnlyCollection<IFileSystemEntry> SkipItems { get; }

        public bool HasError { get; set; }
    }
}
