using DiscUtils;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Search.Backlogging
{
    /// <summary>
    /// Holds the result of the the backlogging process for later carving and artifacts.
    /// </summary>
    /// <remarks>
    /// This is a POD.
    /// It holds enough information that the backlog process to be rerun from an exiting search so that certain pieces of it don't have to be clone.
    /// </remarks>
    public sealed class BackloggingResult : IBackloggingResult
    {
        /// <summary>
        /// Gets the enumerable list of files, which may have duplicates.
        /// </summary>
        public IReadOnlyList<IFile> Files { get; set; }
        /// <summary>
        /// Gets the enumerable list of folders.
        /// </summary>
        public IReadOnlyList<IDirectory> Folders { get; set; }

        /// <summary>
        /// Gets an enumerable list of the file system entries that are in the <see cref="Files"/> or <see cref="Folders"/>.
        /// </summary>
        /// <value>The backlogged entries.</value>
        public IReadOnlyCollection<IFileSystemEntry> BackloggedEntries { get; set; }

        /// <summary>
        /// Gets an enumerable list of the file system entries that were skipped in the backloggin process (for diagnostic and reporting items).
        /// </summary>
        /// <value>The skipped backlogged entries.</value>
        public IReadOnlyCollection<IFileSystemEntry> SkippedBackloggedEntries { get; set; }

        /// <summary>
        /// Gets a value indicating whether there is an error while the backlogging process is running.
        /// </summary>
        /// <value><c>true</c> if there is an error; otherwise, <c>false</c>.</value>
        public bool HasError { get; set; }
    }
}
