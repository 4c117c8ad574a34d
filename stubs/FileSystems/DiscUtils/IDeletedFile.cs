// Stand-in for DiscUtils.IDeletedFile, from an assembly that cannot be had here.
using System.Collections.Generic;

namespace DiscUtils
{
    public interface IDeletedFile : IDeletedFileSystemEntry, IFile
    {
        /// <summary>The cluster runs the deleted file's data covered (Offset = first cluster, Count = clusters).</summary>
        IEnumerable<Range<long, long>> CoveredRanges { get; }
    }
}
