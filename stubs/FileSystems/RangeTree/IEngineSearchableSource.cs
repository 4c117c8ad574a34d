// Stand-in for RangeTree.IEngineSearchableSource, from an assembly that cannot be had here.
using DiscUtils;

namespace RangeTree
{
    public interface IEngineSearchableSource
    {
        /// <summary>The file the source was made from.</summary>
        IFile File { get; }
    }
}
