// Stand-in for DiscUtils.IContentProvider, from an assembly that cannot be had here.
// Gives out a fresh stream over some content (a file, a volume, a data stream) on each call.
namespace DiscUtils
{
    public interface IContentProvider
    {
        long Length { get; }

        SparseStream GetStream();
    }
}
